/*
 * Declares routed commands for choosing how a register value is displayed, and a template selector
 * that maps each register view model's RegisterType to a data template resource key. The template
 * is found by searching for that key from the container element. Any item that is not a register,
 * or whose type has no entry in the table, gets the empty template instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using CpuWin.CpuViewModel;

namespace CpuWin.Layouts {
    public static class RegisterEntryNumericCommands {
        public static readonly RoutedUICommand SelectFormatDefault = new RoutedUICommand(
            "Default", "SelectFormatDefault", typeof(RegisterEntryNumericCommands));

        public static readonly RoutedUICommand SelectFormatDecimal = new RoutedUICommand(
            "Decimal", "SelectFormatDecimal", typeof(RegisterEntryNumericCommands));

        public static readonly RoutedUICommand SelectFormatUnsignedDecimal = new RoutedUICommand(
            "Unsigned Decimal", "SelectFormatUnsignedDecimal", typeof(RegisterEntryNumericCommands));

        public static readonly RoutedUICommand SelectFormatFloatingPoint = new RoutedUICommand(
            "Floating Point", "SelectFloatingPoint", typeof(RegisterEntryNumericCommands));
    }

    public class RegisterTemplateSelector : DataTemplateSelector {
        /// <summary>
        /// These are resource keys passed to TryFindResource. A RegisterType without an entry here
        /// makes the dictionary lookup throw, and the catch below turns that into the empty
        /// template.
        /// </summary>
        static Dictionary<ERegisterType, string> g_TypeToTemplate = new Dictionary<ERegisterType, string>() {
            { ERegisterType.Numeric, "ude.datatemplate.cpuwin.entry.numeric.formatable" },
            { ERegisterType.Boolean, "ude.datatemplate.cpuwin.entry.boolean.formatable" },
            { ERegisterType.Enumeration, "ude.datatemplate.cpuwin.entry.enumerable.formatable" },
            { ERegisterType.Empty,  "ude.datatemplate.cpuwin.entry.empty.formatable"},
        };

        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            FrameworkElement element = container as FrameworkElement;

            if (null != element) {
                try {
                    CpuRegisterViewModel RegisterModel = item as CpuRegisterViewModel;

                    if (null != RegisterModel) {
                        return element.TryFindResource(g_TypeToTemplate[RegisterModel.RegisterType]) as DataTemplate;
                    }
                } catch {
                    //
                    //  Drop exceptions
                    //

                }

                // This is reached for non-register items and for dropped exceptions. It returns
                // null if the empty-template resource is missing or is not a DataTemplate.
                return element.TryFindResource(g_TypeToTemplate[ERegisterType.Empty]) as DataTemplate;
            }

            // Without a FrameworkElement container there is nowhere to search for resources.
            return null;
        }
    }
}
