/*
 * Wraps one ComPortInterface XML element as a bindable view model: the constructor reads its
 * ComPort attribute, and writeXmlElement writes it back after the base Name when the parent net
 * saves.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;
using WelvaLioServerToolsBase.MVVM;

namespace SyriTix.View_Models
{
    internal class TinyMeshComPortInterfaceVM : TinyMeshInterfaceVMBase
    {
        #region Private Members

        private string _ComPort;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TinyMeshComPortInterfaceVM(TinyMeshNetVM parent, XElement interfaceXmlElement)
            : base(parent, interfaceXmlElement)
        {
            try
            {
                // A missing ComPort attribute makes Attribute return null, so .Value throws and
                // the catch below leaves ComPort null.
                ComPort = InterfaceXmlElement.Attribute(XName.Get("ComPort")).Value;
            }
            catch (Exception)
            {
                ComPort = null;
            }
        }

        #endregion Constructor

        #region Public Accessors

        public string ComPort
        {
            get
            {
                return _ComPort;
            }
            set
            {
                var oldValue = _ComPort;
                _ComPort = value;
                // Strings compare by value here, so assigning the same text again raises no change
                // notification.
                if(oldValue != value)
                    NotifyPropertyChanged("ComPort");
            }
        }

        #endregion Public Accessors

        #region Public Methods

        public override void writeXmlElement()
        {
 	         base.writeXmlElement();
             // A null ComPort removes the attribute instead of writing an empty one.
             InterfaceXmlElement.SetAttributeValue(XName.Get("ComPort"), ComPort);
        }

        #endregion Public Methods
    }
}
