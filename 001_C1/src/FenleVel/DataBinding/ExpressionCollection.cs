using C1.FenleVel.Localization;

namespace C1.FenleVel.DataBinding
{
	/// <summary>
	/// Represents an expression collection.
	/// </summary>
	/// <remarks>
	/// You should not instantiate objects of this class yourself. It is used by a wide
	/// range of C1PrintReport features.
	/// </remarks>
	public class ExpressionCollection : OwnedCollection
	{
		public ExpressionCollection(ICollectionOwner owner) : base(owner)
		{
		}

		/// <summary>
		/// Wraps the string in a new Expression, adds it and returns the new object rather than its
		/// index.
		/// </summary>
		public Expression Add(string expression)
		{
			Expression expr = new Expression();
			expr.Text = expression;
			AddInt(expr);
			return expr;
		}

		public new int Add(Expression expression)
		{
			return AddInt(expression);
		}

		public new Expression this[int index]
		{
            get { return (Expression)GetByIndex(index); }
            set { SetByIndex(index, value); }
		}
	}
}
