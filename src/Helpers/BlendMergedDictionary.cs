/*
 * Defines a ResourceDictionary whose Source setter loads the dictionary only in design mode.
 * Otherwise the assignment is dropped and Source stays unset.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Infusion.SyneLin.Helpers
{
    public class BlendMergedDictionary : ResourceDictionary
    {
        public System.Boolean IsInDesignMode
        {
            get
            {
                // Reads the metadata default of DesignerProperties.IsInDesignMode, which is false
                // in a running application.
                return (System.Boolean)DependencyPropertyDescriptor.FromProperty(DesignerProperties.IsInDesignModeProperty, typeof(DependencyObject)).Metadata.DefaultValue;
            }
        }

        public new System.Uri Source
        {
            get { return base.Source; }
            set
            {
                if (!IsInDesignMode)
                    return;

                base.Source = value;
            }
        }
    }
}
