/*
 * Reuses the analysis-view opening command for the multi-analysis control. It sets the parameter's
 * ControlToInstanciate to PatientMultiAnalysisControl and passes the parameter on to
 * AppCommands.OpenAnalysisViewCommand. The parameter object is changed in place, so the caller's
 * instance keeps the new type.
 */
using System;
using System.Windows.Input;
using ZalneZa.MobilityMonitoring.Controls;

namespace ZalneZa.MobilityMonitoring.Commands.UI
{
    public class OpenMultiAnalysisViewCommand : ICommand
    {
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            AnalysisViewCommandParameter avcp = parameter as AnalysisViewCommandParameter;
            avcp.ControlToInstanciate = typeof(PatientMultiAnalysisControl);
            AppCommands.OpenAnalysisViewCommand.Execute(avcp);
        }
    }
}
