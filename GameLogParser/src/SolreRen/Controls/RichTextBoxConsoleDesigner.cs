using System.Windows.Forms.Design;

namespace SolreRen.Controls
{
	/// <summary>
	/// Design-time support for RichTextBoxConsole: a plain control, not a container.
	/// </summary>
	public class RichTextBoxConsoleDesigner : ControlDesigner
	{
	}
}
