using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace C1.FenleVel.Forms
{
	/// <summary>
	/// The base class of the dialog boxes of the document engine (export options, output range,
	/// document info, warnings): a dialog shown over its owner and not in the task bar.
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	[ToolboxItem(false)]
	public class BaseForm : Form
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BaseForm"/> class.
		/// </summary>
		public BaseForm()
		{
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}
	}
}
