using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.ComponentModel;

using C1.FenleVel.Scripting;

namespace C1.FenleVel.Design
{
	/// <summary>
	/// Code serializer for <see cref="ScriptingOptions"/> class.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class  ScriptingOptionsSerializer : CodeDomSerializer
	{
		/// <summary>
		/// Serializes the specified <see cref="ScriptingOptions"/> object.
		/// </summary>
		/// <param name="manager">
		/// A <see cref="IDesignerSerializationManager" /> that is associated with the serialization 
		/// operation.
		/// </param> 
		/// <param name="value"> The object to serialize.</param>
		/// <returns><see cref="CodeStatementCollection"/> object that describes how call the specified ScriptingOptions object.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			ScriptingOptions so = value as ScriptingOptions;
			// The base-type serializer emits the ordinary property assignments, and the statements
			// added below are placed in front of them.
			CodeDomSerializer ser = (CodeDomSerializer)manager.GetSerializer(typeof(ScriptingOptions).BaseType, typeof(CodeDomSerializer));
			CodeStatementCollection stmlist = ser.Serialize(manager, value) as CodeStatementCollection;
			if (stmlist != null)
			{
				// get target object reference
				ExpressionContext ctx = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
				if (ctx != null)
				{
					CodeExpression expr = ctx.Expression;
					// A Clear call is put first so the generated code replaces the collection
					// contents rather than appending to whatever the constructor already added.
					if (so.ShouldSerializeNamespaces())
						stmlist.Insert(0, new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodePropertyReferenceExpression(expr, "Namespaces"), "Clear"))));
					// This Insert(0) also runs after the one for Namespaces, so
					// ExternalAssemblies.Clear ends up first in the list.
					if (so.ShouldSerializeExternalAssemblies())
						stmlist.Insert(0, new CodeExpressionStatement(new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodePropertyReferenceExpression(expr, "ExternalAssemblies"), "Clear"))));
				}
			}
			return stmlist;
		}
	}
}
