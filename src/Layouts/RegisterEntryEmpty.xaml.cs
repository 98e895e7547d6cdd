/*
 * Placeholder register entry with no backing model: it always reports Unchanged, its EntryName is
 * null, and load, store and update do nothing.
 */
using CpuWin.CpuViewModel;
using System.Windows.Controls;
using UDENetLib.Storage;

namespace CpuWin.Layouts
{
	public partial class RegisterEntryEmpty : UserControl
	{
		public EModelChangedState EntryState => EModelChangedState.Unchanged;
		public string EntryName { get; }

		public RegisterEntryEmpty()
		{
			this.InitializeComponent();
		}

		public void load(UDEStorage Storage) { }

		public void store(UDEStorage Storage) { }

		public void update() { }
	}
}
