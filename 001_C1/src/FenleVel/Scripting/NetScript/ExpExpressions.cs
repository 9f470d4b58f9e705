/*
 * Compiles user expression text into generated classes and evaluates them against document
 * contexts: table cells, vectors and groups, user cell groups, data bindings, data-set field
 * handlers, render fragments and render objects. Each manager is a single shared instance whose
 * GetScriptObjectType names a nested abstract ScriptObject, and BuildScriptObject gives each
 * generated class a GetExpressionValue override that returns the preparsed expression text.
 * Evaluation runs through ExpressionBase.Calculate, which fetches a compiled object and calls its
 * own Calculate; that call locks the object and the document's script engine and sets Context and
 * CurrentScriptContext only for the duration of the evaluation. The ScriptObject properties record
 * in Dependencies which resources an expression touched (page, data binding, aggregates). Where a
 * resource is missing they throw a not-available exception, which lets later calls skip evaluation
 * until that resource exists.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using C1.FenleVel.DataBinding;

namespace C1.FenleVel.Scripting.NetScript
{
  #region TableExpression...

  /// <summary>
  /// Manager for expressions whose context is a TableCell; its ScriptObject can reach the owning
  /// table, aggregates and the active, row and column data bindings, but never a page fragment.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TableCellExpression : DocObjectExpression<TableCell>
  {
    /// <summary>
    /// The private constructor leaves s_Instance as the only instance that can be created.
    /// </summary>
    private TableCellExpression()
    {
    }

    /// <summary>
    /// The generated GetExpressionValue is declared as an override, so compiled classes derive from
    /// the type returned here; its protected members are therefore the names that expression text
    /// can use.
    /// </summary>
    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static TableCellExpression s_Instance = new TableCellExpression();

    #endregion

    internal static TableCellExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    public new abstract class ScriptObject : DocObjectExpression<TableCell>.ScriptObject
    {
      #region ISSUE

      /// <summary>
      /// For a cell, the render object an expression sees is the table that holds the cell.
      /// </summary>
      protected override RenderObject RenderObject
      {
        get { return Context.Table; }
      }

      /// <summary>
      /// A cell context has no fragment. The page flag is set before the throw so that it survives
      /// the exception: ScriptObjectBase.Calculate then reports DependsOnPage, and once initialized
      /// it returns false at once whenever context.Page is null.
      /// </summary>
      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          throw new ScriptEngineBase.PageNotAvailableException();
        }
      }

      /// <summary>
      /// Every access adds DependsOnAggregate before returning the document schema's aggregate
      /// collection; no exception is involved.
      /// </summary>
      protected AggregateCollection Aggregates
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnAggregate;
          return Document.DataSchema.Aggregates;
        }
      }

      /// <summary>
      /// The flag is set before the null check, so an expression that runs without an active
      /// binding fails with DataBindingNotAvailableException and still leaves DependsOnDataBinding
      /// recorded for the pre-check in Calculate.
      /// </summary>
      protected C1DataBinding DataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = ((IScriptContext) Context).GetActiveDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      /// <summary>
      /// This goes through DataBinding, so reading Fields also records the binding dependency and
      /// throws when nothing is bound.
      /// </summary>
      protected FieldCollection Fields
      {
        get { return DataBinding.Fields; }
      }


      /// <summary>
      /// The row group's binding uses the same DependsOnDataBinding flag as DataBinding. The
      /// pre-check in Calculate only tests GetActiveDataBinding, so a missing row binding is found
      /// only by running the expression and catching the exception.
      /// </summary>
      protected C1DataBinding RowDataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetRowDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection RowFields
      {
        get { return RowDataBinding.Fields; }
      }

      /// <summary>
      /// This is the column counterpart of RowDataBinding, with the same flag and the same
      /// exception when Context.GetColDataBinding returns null.
      /// </summary>
      protected C1DataBinding ColDataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetColDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection ColFields
      {
        get { return ColDataBinding.Fields; }
      }
      #endregion

      #region COMPAT
      /// <summary>
      /// Returns the active binding's RowNumber through DataBinding, so calling it records the
      /// binding dependency.
      /// </summary>
      protected int RowNumber()
      {
        return DataBinding.RowNumber;
      }
      #endregion
    }
  }

  /// <summary>
  /// Manager for TableVector contexts. It follows the TableCellExpression pattern but offers only
  /// the active binding, not row or column bindings.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TableVectorExpression : DocObjectExpression<TableVector>
  {
    private TableVectorExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static TableVectorExpression s_Instance = new TableVectorExpression();

    #endregion

    internal static TableVectorExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    public new abstract class ScriptObject : DocObjectExpression<TableVector>.ScriptObject
    {
      #region ISSUE

      protected override RenderObject RenderObject
      {
        get { return Context.Table; }
      }

      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          throw new ScriptEngineBase.PageNotAvailableException();
        }
      }

      protected AggregateCollection Aggregates
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnAggregate;
          return Document.DataSchema.Aggregates;
        }
      }

      protected C1DataBinding DataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetActiveDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection Fields
      {
        get { return DataBinding.Fields; }
      }


      #endregion

      #region COMPAT
      protected int RowNumber()
      {
        return DataBinding.RowNumber;
      }
      #endregion
    }
  }

  /// <summary>
  /// Manager for TableVectorGroup contexts, with the same members as TableVectorExpression: the
  /// table as render object, no fragment, aggregates and the active binding.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TableVectorGroupExpression : DocObjectExpression<TableVectorGroup>
  {
    private TableVectorGroupExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static TableVectorGroupExpression s_Instance = new TableVectorGroupExpression();

    #endregion

    internal static TableVectorGroupExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    public new abstract class ScriptObject : DocObjectExpression<TableVectorGroup>.ScriptObject
    {
      #region ISSUE

      protected override RenderObject RenderObject
      {
        get { return Context.Table; }
      }

      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          throw new ScriptEngineBase.PageNotAvailableException();
        }
      }

      protected AggregateCollection Aggregates
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnAggregate;
          return Document.DataSchema.Aggregates;
        }
      }

      protected C1DataBinding DataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetActiveDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection Fields
      {
        get { return DataBinding.Fields; }
      }


      #endregion

      #region COMPAT
      protected int RowNumber()
      {
        return DataBinding.RowNumber;
      }
      #endregion
    }
  }

  /// <summary>
  /// Manager for UserCellGroup contexts, with the same members as TableVectorExpression.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class UserCellGroupExpression : DocObjectExpression<UserCellGroup>
  {
    private UserCellGroupExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static UserCellGroupExpression s_Instance = new UserCellGroupExpression();

    #endregion

    internal static UserCellGroupExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    public new abstract class ScriptObject : DocObjectExpression<UserCellGroup>.ScriptObject
    {
      #region ISSUE

      protected override RenderObject RenderObject
      {
        get { return Context.Table; }
      }

      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          throw new ScriptEngineBase.PageNotAvailableException();
        }
      }

      protected AggregateCollection Aggregates
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnAggregate;
          return Document.DataSchema.Aggregates;
        }
      }

      protected C1DataBinding DataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetActiveDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection Fields
      {
        get { return DataBinding.Fields; }
      }


      #endregion

      #region COMPAT
      protected int RowNumber()
      {
        return DataBinding.RowNumber;
      }
      #endregion
    }
  }

  #endregion


  #region DataBindingExpression...

  /// <summary>
  /// Manager whose context is a C1DataBinding itself. Its ScriptObject maps DataBinding, Fields and
  /// Parent straight onto the context, so it sets no dependency flags and throws no not-available
  /// exceptions.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class DataBindingExpression : ExpressionBase<C1DataBinding>
  {
    private DataBindingExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static DataBindingExpression s_Instance = new DataBindingExpression();
    #endregion

    internal static DataBindingExpression Instance
    {
      get { return s_Instance; }
    }

    public new abstract class ScriptObject : ExpressionBase<C1DataBinding>.ScriptObjectBase
    {
      protected C1DataBinding DataBinding
      {
        get { return Context; }
      }

      protected FieldCollection Fields
      {
        get { return Context.Fields; }
      }

      #region THOUGHTS

      /// <summary>
      /// Exposes whatever Context.Parent returns, with no dependency flag and no check.
      /// </summary>
      protected C1DataBinding Parent
      {
        get { return Context.Parent; }
      }

      #endregion
    }
  }

  #endregion

  #region DataSetFieldExpression...

  /// <summary>
  /// Manager for IDBDataHandler contexts. Each compiled object keeps its own copy of the data set's
  /// field names, and a cached object is reused only when those names still match the data set.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class DataSetFieldExpression : ExpressionBase<IDBDataHandler>
  {
    private DataSetFieldExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static DataSetFieldExpression s_Instance = new DataSetFieldExpression();

    #endregion

    internal static DataSetFieldExpression Instance
    {
      get { return s_Instance; }
    }

    /// <summary>
    /// A cached object matches only on the same script text, the same field count, equal scripting
    /// options, and the same field names in the same positions. For example, cached [A,B] against
    /// data set [A,C] breaks at i=1, so 1&lt;2 and it is skipped; [A,B] against [A,B] reaches i=2
    /// and is returned. With no match, the result is null.
    /// </summary>
    protected override ScriptManagerBase<IDBDataHandler>.ScriptObjectBase FindScriptObject(IDBDataHandler context, string script)
    {
      ScriptingOptions so = context.Document.ScriptingOptions;
      DataSet ds = context.DataSet;
      // Each entry of Objects is cast to this manager's ScriptObject, so every cached object is
      // expected to be of that type.
      foreach (ScriptObject so1 in Objects)
        if (so1.Script == script && so1.Fields.Count == ds.Fields.Count && CompareScriptingOptions(so1, so))
        {
          int i = 0;
          while (i < so1.Fields.Count)
          {
            if (so1.Fields[i].Name != ds.Fields[i].Name)
              break;
            i++;
          }
          // i reaches the count only when the loop finished without a name mismatch.
          if (i >= so1.Fields.Count)
            return so1;
        }
      return null;
    }

    /// <summary>
    /// After the base creates the compiled object, the data set's field names are copied into it in
    /// order; FindScriptObject later compares against exactly these. A null result is returned
    /// unchanged and no fields are added.
    /// </summary>
    protected override ScriptManagerBase<IDBDataHandler>.ScriptObjectBase CreateScriptObject(IDBDataHandler context, string expressionText, out string errorMessage)
    {
      ScriptObject so = (ScriptObject)base.CreateScriptObject(context, expressionText, out errorMessage);
      if (so != null)
        foreach (DataSetField f in context.DataSet.Fields)
          so.Fields.Add(new Field(f.Name));
      return so;
    }

    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public new abstract class ScriptObject : ExpressionBase<IDBDataHandler>.ScriptObjectBase, IFieldCollectionOwner, ICollectionOwner
    {
      /// <summary>
      /// The collection is given this object as its owner; the object implements both
      /// IFieldCollectionOwner and ICollectionOwner.
      /// </summary>
      public ScriptObject()
      {
        _fields = new FieldCollection(this);
      }

      #region device for Fields
      private FieldCollection _fields;

      protected internal FieldCollection Fields
      {
        get { return _fields; }
      }

      /// <summary>
      /// Field values are read by name from the current Context. The value therefore comes from
      /// whichever handler Calculate has assigned, and Context is reset to default once Calculate
      /// finishes.
      /// </summary>
      object IFieldCollectionOwner.GetFieldValue(Field field)
      {
        return Context.GetFieldValue(field.Name);
      }
      #endregion

      #region ICollectionOwner Members

      /// <summary>
      /// All ICollectionOwner notifications are empty, so adding, removing or replacing fields
      /// causes no side effects here.
      /// </summary>
      void ICollectionOwner.OnClear(object sender)
      {
      }

      void ICollectionOwner.OnClearComplete(object sender)
      {
      }

      void ICollectionOwner.OnInsert(object sender, int index, object item)
      {
      }

      void ICollectionOwner.OnInsertComplete(object sender, int index, object item)
      {
      }

      void ICollectionOwner.OnRemove(object sender, int index, object item)
      {
      }

      void ICollectionOwner.OnRemoveComplete(object sender, int index, object item)
      {
      }

      void ICollectionOwner.OnSet(object sender, int index, object oldValue, object newValue)
      {
      }

      void ICollectionOwner.OnSetComplete(object sender, int index, object oldValue, object newValue)
      {
      }
      #endregion
    }
  }

  #endregion

  #region DocObjectExpression base...

  /// <summary>
  /// Base class for managers whose context is a document object. Derived ScriptObjects must supply
  /// RenderObject and RenderFragment, and they inherit page-position properties read from Page.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class DocObjectExpression<TContext> : ExpressionBase<TContext>
    where TContext : IScriptContext
  {
    protected DocObjectExpression()
    {
    }

    #region ScriptObject
    public new abstract class ScriptObject : ScriptObjectBase
    {
      protected abstract RenderObject RenderObject { get; }

      protected abstract RenderFragment RenderFragment { get; }

      #region ISSUE

      /// <summary>
      /// PageNo and PageCount pass Page's values through unchanged, while the X/Y properties below
      /// add one.
      /// </summary>
      protected int PageNo
      {
        get { return Page.PageNo; }
      }

      protected int PageCount
      {
        get { return Page.PageCount; }
      }

      /// <summary>
      /// Adds one to Page.X, so a page with X = 0 gives PageX = 1; PageY works the same way.
      /// </summary>
      protected int PageX
      {
        get { return Page.X + 1; }
      }

      protected int PageY
      {
        get { return Page.Y + 1; }
      }

      /// <summary>
      /// The count is MaxPageX + 1: when MaxPageX is 2, PageXCount is 3. PageYCount uses MaxPageY
      /// the same way.
      /// </summary>
      protected int PageXCount
      {
        get { return Page.Owner.MaxPageX + 1; }
      }

      protected int PageYCount
      {
        get { return Page.Owner.MaxPageY + 1; }
      }

      #endregion
    }
    #endregion
  }

  /// <summary>
  /// Manager for RenderFragment contexts, the only manager in this file whose RenderFragment
  /// property can return a value instead of always throwing.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class RenderFragmentExpression : DocObjectExpression<RenderFragment>
  {
    private RenderFragmentExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance

    private static RenderFragmentExpression s_Instance = new RenderFragmentExpression();

    #endregion

    internal static RenderFragmentExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    public new abstract class ScriptObject : DocObjectExpression<RenderFragment>.ScriptObject
    {
      #region ISSUE

      /// <summary>
      /// The render object is the one this fragment belongs to.
      /// </summary>
      protected override RenderObject RenderObject
      {
        get { return Context.RenderObject; }
      }

      /// <summary>
      /// The page flag is recorded on every access. The fragment is returned only when it has a
      /// page; otherwise the same exception as in the other classes lets Calculate retry once a
      /// page exists.
      /// </summary>
      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          if (Context.Page == null)
            throw new ScriptEngineBase.PageNotAvailableException();
          return Context;
        }
      }

      #endregion
    }
  }
  #endregion

  #region ExpressionBase=>ScriptManagerBase
  /// <summary>
  /// Shared base that turns expression text into generated code and evaluates compiled objects,
  /// mapping failures and missing resources onto DependenciesEnum.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class ExpressionBase<TContext> : ScriptManagerBase<TContext>
    where TContext : IScriptContext
  {
    #region Script preparsing
    /// <summary>
    /// i must point at the opening quote; it advances to one past the next occurrence of that same
    /// character. For "'ab'x" with i=0, the loop stops at 3 and i ends at 4, on x. Unterminated, i
    /// ends at Length+1.
    /// </summary>
    void SkipString(string script, ref int i)
    {
      char c = script[i++];
      while (i < script.Length && script[i] != c) i++;
      i++;
    }

    // i - string index of character c, returns false, if c not found
    bool SkipTo(string script, char c, ref int i)
    {
      // Quote characters start a string that is stepped over with SkipString, so characters inside
      // string literals are not matched.
      while (i < script.Length)
      {
        if (script[i] == c)
          return true;
        if (script[i] == '\"' || script[i] == '\'')
          SkipString(script, ref i);
        i++;
      }
      return false;
    }

    // i - string index of first character in parentheses, returns false if parentheses not closed
    // return true and pos - bracket-closure character index
    // Function handles commas in nested expressions.
    // Comma is returned if found during scan and expression nesting is equal to 1.
    bool SkipToBracket(string script, ref int i, out int pos)
    {
      pos = -1;
      // level starts at 1 because i is already past the opening parenthesis. A ')' at level 1 ends
      // the scan with i still on it.
      int level = 1;
      while (i < script.Length)
      {
        switch (script[i])
        {
          case '(':
            level++;
            i++;
            break;
          case ')':
            if(level == 1)
            {
              if (pos == -1) pos = i;
              return true;
            }
            level--;
            i++;
            break;
          case '\"':
          case '\'':
            SkipString(script, ref i);
            break;
          // pos is overwritten at every comma whatever the nesting level, so after the scan it
          // holds the last comma seen, or the closing ')' when there was none.
          case ',':
            pos = i;
            i++;
            break;
          default:
            i++;
            break;
        }
      }
      return false;
    }

    string PreparseExpression(string script)
    {
      int curIndex = 0;
      // SkipTo returns false only at the end of the text, which ends the loop. The other branches
      // move curIndex forward, so the scan always progresses.
      while (curIndex < script.Length)
      {
        // look for methods using braces, not fields
        if (SkipTo(script, '(', ref curIndex))
        {
          // Walks back from '(' over spaces to the last character of the name. When '(' has only
          // spaces before it, this becomes -1 and no name is looked for.
          int endOfFunctionName = curIndex - 1;
          // skip spaces
          while (endOfFunctionName >= 0 && script[endOfFunctionName] == ' ') endOfFunctionName--;
          if (endOfFunctionName >= 0)
          {
            int beginOfFunctionName = endOfFunctionName;
            // find begin of function name
            while (beginOfFunctionName >= 0 && NetScriptEngine.s_AggChars.IndexOf(script[beginOfFunctionName]) != -1)
              beginOfFunctionName--;
            if (beginOfFunctionName < endOfFunctionName)
            {
              // function name detected
              if (NetScriptEngine.s_Aggregates.IndexOf(script.Substring(beginOfFunctionName + 1, endOfFunctionName - beginOfFunctionName)) != -1)
              {
                // this is Aggregate function, so we have to convert all aggregate expressions ("Table1"->"Table1") to strings ("\"Table1\"")
                curIndex++;
                // skip spaces
                while (curIndex < script.Length && script[curIndex] == ' ') curIndex++;
                // An argument that already starts with a double quote is left alone, as is an
                // empty remainder.
                if (curIndex < script.Length && script[curIndex] != '\"')
                {
                  endOfFunctionName = curIndex;

                  // unfortunately we can't just skip braces because parsing tool should handle all parentheses and commas
                  // skip line without text, like "Sum()"
                  if (SkipToBracket(script, ref curIndex, out var pos) && endOfFunctionName != pos)
                  {
                    // Example "Sum(Table1, x)": argument starts at 4 and pos is the comma at 10.
                    // Inserting at 4 shifts the comma to 11, so the second quote goes at pos+1,
                    // giving Sum("Table1", x). Without a comma, pos is ')' and Sum(Table1) becomes
                    // Sum("Table1").
                    script = script.Insert(endOfFunctionName, "\"");
                    script = script.Insert(pos + 1, "\"");
                    // curIndex was on ')'; both inserts shifted it right by two, so adding three
                    // moves just past it.
                    curIndex += 3;
                  }
                }
              }
              else
                curIndex++;
            }
            else
              curIndex++;
          }
          else
            curIndex++;
        }
      }

      return script;
    }
    #endregion

    /// <summary>
    /// Adds to the generated class a protected override of GetExpressionValue returning object,
    /// whose single statement is return followed by the preparsed text as a raw snippet. The text
    /// must therefore be valid as one expression in the generated code.
    /// </summary>
    protected override void BuildScriptObject(CodeTypeDeclaration ctd, string script)
    {
      CodeMemberMethod m;

      // build method GetExpressionValue.
      ctd.Members.Add(m = new CodeMemberMethod());
      ((CodeTypeMember)m).Name = "GetExpressionValue";
      m.ReturnType = new CodeTypeReference(typeof(object));
      ((CodeTypeMember)m).Attributes = MemberAttributes.Family | MemberAttributes.Override;

      var rstm = new CodeMethodReturnStatement();
      m.Statements.Add(rstm);
      script = PreparseExpression(script);
      rstm.Expression = new CodeSnippetExpression(script);
    }

    /// <summary>
    /// A null compiled object means the text could not be turned into one: it is reported through
    /// AddWrongScript and the call returns false with no dependencies. Exceptions escaping the
    /// object's Calculate, including UsageInfoNotAvailableException, which it does not catch, are
    /// checked directly and as InnerException. Not-available ones become dependency flags; only
    /// other exceptions are added as warnings.
    /// </summary>
    internal bool Calculate(NetScriptEngine engine, string expressionText, TContext context, out object value, out DependenciesEnum dependencies)
    {
      string errorMessage;
      ScriptObjectBase so = (ScriptObjectBase)GetScriptObject(context, expressionText, out errorMessage);

      if (so == null)
      {
        engine.AddWrongScript(expressionText, context, errorMessage);
        dependencies = DependenciesEnum.None;
        value = null;
        return false;
      }

      try
      {
        return so.Calculate(context, out value, out dependencies);
      }
      catch (Exception e)
      {
        value = null;
        dependencies = DependenciesEnum.None;
        // The flags here come only from the exception. For example, a usage-info exception gives
        // DependsOnUsageInfo with no warning and a false result.
        if (e is ScriptEngineBase.PageNotAvailableException || e.InnerException is ScriptEngineBase.PageNotAvailableException)
          dependencies |= DependenciesEnum.DependsOnPage;
        if (e is ScriptEngineBase.DataBindingNotAvailableException || e.InnerException is ScriptEngineBase.DataBindingNotAvailableException)
          dependencies |= DependenciesEnum.DependsOnDataBinding;
        if (e is ScriptEngineBase.UsageInfoNotAvailableException || e.InnerException is ScriptEngineBase.UsageInfoNotAvailableException)
          dependencies |= DependenciesEnum.DependsOnUsageInfo;
        if (dependencies == DependenciesEnum.None)
          engine.AddWarning(context.Document, context as IDocumentLocation, expressionText, e.Message);
        return false;
      }
    }

    #region ScriptObjectBase
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScriptObjectBase : ScriptManagerBase<TContext>.ScriptObjectBase
    {
      /// <summary>
      /// Implemented by the generated class; its body is the preparsed expression from
      /// BuildScriptObject.
      /// </summary>
      protected abstract object GetExpressionValue();

      /// <summary>
      /// Once NotInitialized is cleared, the flags recorded by earlier runs let this return false
      /// without evaluating. That happens when the expression used usage info while the document is
      /// generating, a page while context.Page is null, or a binding while no binding is active.
      /// </summary>
      internal bool Calculate(TContext context, out object value, out DependenciesEnum dependencies)
      {
        value = null;
        dependencies = Dependencies;
        // Context is instance state, and one compiled object can serve several contexts through
        // the cache. The lock keeps concurrent calls from overwriting each other's Context.
        lock (this)
        {
          if ((Dependencies & DependenciesEnum.NotInitialized) == 0)
          {
            if ((Dependencies & DependenciesEnum.DependsOnUsageInfo) != 0 && context.Document.IsGenerating)
              return false;
            if ((Dependencies & DependenciesEnum.DependsOnPage) != 0 && context.Page == null)
              return false;
            if ((Dependencies & DependenciesEnum.DependsOnDataBinding) != 0 && context.GetActiveDataBinding() == null)
              return false;
          }

          var se = context.Document.ScriptEngine;
          // CurrentScriptContext lives on the document's script engine and is shared by all its
          // script objects, so the engine is locked while it is set.
          lock (se)
          {
            se.CurrentScriptContext = context;
            Context = context;
            try
            {
              // NotInitialized is cleared before running, and it stays cleared even if evaluation
              // throws. Within these classes the other flags are only ever added with |= and never
              // cleared, so a dependency seen once keeps gating later calls.
              Dependencies &= ~DependenciesEnum.NotInitialized;
              var res = true;
              try
              {
                value = GetExpressionValue();
              }
              catch (ScriptEngineBase.PageNotAvailableException)
              {
                res = false;
              }
              catch (ScriptEngineBase.DataBindingNotAvailableException)
              {
                res = false;
              }
              dependencies = Dependencies;
              return res;
            }
            finally
            {
              // Both are reset whether evaluation succeeded or threw, so no context stays attached
              // between calls.
              Context = default(TContext);
              se.CurrentScriptContext = default(TContext);
            }
          }
        }
      }
    }
    #endregion
  }

  #endregion

  #region RenderObjectExpression
  /// <summary>
  /// Manager for RenderObject contexts. The render object is the context itself, and row and column
  /// bindings are found through the table cell that contains the object, if any.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class RenderObjectExpression : DocObjectExpression<RenderObject>
  {
    private RenderObjectExpression()
    {
    }

    protected override Type GetScriptObjectType()
    {
      return typeof(ScriptObject);
    }

    #region singleton instance
    private static RenderObjectExpression s_Instance = new RenderObjectExpression();
    #endregion

    internal static RenderObjectExpression Instance
    {
      get { return s_Instance; }
    }

    // ScriptObject
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new abstract class ScriptObject : DocObjectExpression<RenderObject>.ScriptObject
    {
      #region ISSUE

      protected override RenderObject RenderObject
      {
        get { return Context; }
      }

      protected override RenderFragment RenderFragment
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnPage;
          throw new ScriptEngineBase.PageNotAvailableException();
        }
      }

      /// <summary>
      /// Unlike the table managers, this reaches the aggregates through Context.Document, with the
      /// same aggregate flag.
      /// </summary>
      protected AggregateCollection Aggregates
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnAggregate;
          return Context.Document.DataSchema.Aggregates;
        }
      }

      protected C1DataBinding DataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          C1DataBinding db = Context.GetActiveDataBinding();
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection Fields
      {
        get { return DataBinding.Fields; }
      }

      /// <summary>
      /// The binding is found through the containing cell's table column groups for that cell's
      /// column. The flag is set first, and the exception is thrown both when the object is not in
      /// a cell and when the lookup yields null.
      /// </summary>
      protected C1DataBinding ColDataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          if (Context.TableCell == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          var db = Context.TableCell.Table.ColGroups.GetDataBinding(Context.TableCell.Col);
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection ColFields
      {
        get { return ColDataBinding.Fields; }
      }

      /// <summary>
      /// The row counterpart uses RowGroups and the cell's Row, with the same flag and the same two
      /// failure cases.
      /// </summary>
      protected C1DataBinding RowDataBinding
      {
        get
        {
          Dependencies |= DependenciesEnum.DependsOnDataBinding;
          if (Context.TableCell == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          var db = Context.TableCell.Table.RowGroups.GetDataBinding(Context.TableCell.Row);
          if (db == null)
            throw new ScriptEngineBase.DataBindingNotAvailableException();
          return db;
        }
      }

      protected FieldCollection RowFields
      {
        get { return RowDataBinding.Fields; }
      }

      #endregion

      #region COMPAT
      /// <summary>
      /// Reads the active binding's RowNumber through DataBinding, so it fails when nothing is
      /// bound.
      /// </summary>
      protected int RowNumber()
      {
        return DataBinding.RowNumber;
      }
      #endregion
    }
  }
  #endregion
}
