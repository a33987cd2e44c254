/*
 * Common base for the interface view models of a TinyMesh net. It keeps the owning net and the XML
 * element the interface was loaded from or created in, loads and saves the Name attribute, and
 * offers a command that removes the interface from its net. Derived classes call the base
 * writeXmlElement before writing their own attributes.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Windows;
using System.Windows.Input;
using WelvaLioServerToolsBase.MVVM;

namespace SyriTix.View_Models
{
    internal abstract class TinyMeshInterfaceVMBase : ViewModelBase
    {
        #region Private Members

        private string _Name;
        private readonly TinyMeshNetVM _Parent;
        /// <summary>
        /// The element is never replaced. The parent net matches interface view models to child
        /// elements by this reference when it prunes on save.
        /// </summary>
        private readonly XElement _InterfaceXmlElement;

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public TinyMeshInterfaceVMBase(TinyMeshNetVM parent, XElement interfaceXmlElement)
        {
            _Parent = parent;
            _InterfaceXmlElement = interfaceXmlElement;
            try
            {
                // A missing Name attribute throws here and leaves Name null.
                Name = InterfaceXmlElement.Attribute(XName.Get("Name")).Value;
            }
            catch (Exception)
            {
                Name = null;
            }
        }

        #endregion Constructor

        #region Public Accessors

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                var oldValue = _Name;
                _Name = value;
                if (oldValue != value)
                    NotifyPropertyChanged("Name");
            }
        }

        public TinyMeshNetVM Parent
        {
            get { return _Parent; }
        }

        public XElement InterfaceXmlElement
        {
            get { return _InterfaceXmlElement; }
        }

        #endregion Public Accessors

        #region Public Methods

        public virtual void writeXmlElement()
        {
            // A null Name removes the attribute.
            InterfaceXmlElement.SetAttributeValue(XName.Get("Name"), Name);
        }

        private RelayCommand _RemoveInterfaceCommand;
        public ICommand RemoveInterfaceCommand
        {
            get
            {
                if (_RemoveInterfaceCommand == null)
                    _RemoveInterfaceCommand = new RelayCommand(
                        new Action<object>((p) =>
                        {
                            // This removes the view model from the net's collection only. The XML
                            // element stays in place until the net's writeXmlElement drops
                            // elements that no interface refers to.
                            Parent.RemoveInterface(this);
                        })
                    );

                return _RemoveInterfaceCommand;
            }
        }

        #endregion Public Methods
    }
}
