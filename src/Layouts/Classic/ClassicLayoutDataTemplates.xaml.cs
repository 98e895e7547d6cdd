using System.Windows;

namespace CpuWin.Layouts.Classic
{
    /// <summary>
    /// The templates, selector and styles that every layout looks up by key.
    /// </summary>
    public partial class ClassicLayoutDataTemplates : ResourceDictionary
    {
        public ClassicLayoutDataTemplates()
        {
            InitializeComponent();
        }
    }
}
