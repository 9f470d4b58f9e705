using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;

namespace C1.FenleVel
{
  /// <summary>
  /// Wraps one compiled postfix element array; its equality, hash code and text all come from that
  /// array, while the nested types hold the compiler, the operators and the evaluator.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class LengthExp : LengthBase
  {
    /// <summary>
    /// The compiler scans this table in order. OpAdd and OpSub come before OpUnMinus and OpUnPlus,
    /// so a search by "+" or "-" finds the binary form first. The characters of these idents also
    /// make up Compiler.OperatorChars.
    /// </summary>
    private static Operation[] s_Operations;
    /// <summary>
    /// Searched only when a one-character sign stands where it can have no left operand: at the
    /// start, or after "(", "," or another operator.
    /// </summary>
    private static Operation[] s_UnaryOperations;
    /// <summary>
    /// Function names the compiler accepts in front of "(", matched without regard to case.
    /// </summary>
    private static FunctionAlg[] s_Functions;
    /// <summary>
    /// Postfix order puts operands before the operator or function that uses them, e.g. a b - 2 /
    /// for (a - b) / 2.
    /// </summary>
    private object[] _elements;

    static LengthExp()
    {
      s_Operations = new Operation[]{OpAdd.Instance, OpSub.Instance, OpMul.Instance, OpDiv.Instance, OpPercent.Instance, OpUnMinus.Instance, OpUnPlus.Instance};
      s_UnaryOperations = new Operation[]{OpUnMinus.Instance, OpUnPlus.Instance};
      s_Functions = new FunctionAlg[]{MinFunction.Instance, MaxFunction.Instance};
    }

    internal LengthExp()
    {
    }

    /// <summary>
    /// Keeps the given array itself rather than a copy, so later changes to it change this
    /// expression; Predefined builds its values this way, writing the elements in postfix order.
    /// </summary>
    public LengthExp(params object[] elements)
    {
      _elements = elements;
    }

    /// <summary>
    /// True only when both arrays have the same length and each pair of elements is equal by the
    /// element's own Equals; elements of this expression must not be null, because Equals is called
    /// on each one.
    /// </summary>
    public bool Equals(object[] elements)
    {
      if (_elements.Length != elements.Length)
        return false;
      for (int i = 0; i < _elements.Length; i ++)
      {
        if (!_elements[i].Equals(elements[i]))
          return false;
      }
      return true;
    }

    /// <summary>
    /// True when any element stands for auto: the string "auto" in any case, a LengthBase whose
    /// IsAuto is set, or a Unit whose IsAuto is set. Non-string elements reach string.Compare as
    /// null, which never matches "auto".
    /// </summary>
    internal override bool DependsOnAuto
    {
      get
      {
        foreach (object obj in _elements)
        {
          if (string.Compare(obj as string, "auto", true) == 0)
            return true;
          LengthBase lb = obj as LengthBase;
          if (lb != null)
          {
            if (lb.IsAuto)
              return true;
          }
          else
          {
            if (obj is Unit)
            {
              if (((Unit) obj).IsAuto)
                return true;
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// True when any element is a LengthRef, or is a string that LengthBase.ParseLengthRef accepts
    /// as a reference; the parsed parts are thrown away.
    /// </summary>
    internal bool DependsOnReferences
    {
      get
      {
        foreach (object obj in _elements)
        {
          string s = obj as string;
          LengthRef.UnitRefElem[] elems = null;
          DimensionEnum defDim = DimensionEnum.Default;
          // Non-string elements are passed to the parser as null.
          if (LengthBase.ParseLengthRef(s, false, ref elems, ref defDim))
            return true;
          if (obj is LengthRef)
            return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Another LengthExp is compared element by element; any other object falls back to base
    /// equality.
    /// </summary>
    public override bool Equals(object obj)
    {
      LengthExp lexp = obj as LengthExp;
      if (lexp == null)
        return base.Equals(obj);
      return Equals(lexp._elements);
    }

    /// <summary>
    /// XOR of the element hashes ignores order, so a b - and b a - hash alike; equal arrays still
    /// always hash equal, which is all Equals needs.
    /// </summary>
    public override int GetHashCode()
    {
      int res = 0;
      foreach (object e in _elements)
        res ^= e.GetHashCode();
      return res;
    }

    /// <summary>
    /// A missing or empty array prints as an empty string; otherwise the postfix array is rebuilt
    /// into infix text.
    /// </summary>
    public override string ToString()
    {
      if (_elements == null || _elements.Length == 0)
        return string.Empty;
      return Compiler.Decompile(_elements);
    }

    public object[] Elements
    {
      get { return _elements; }
    }

    public static Operation[] Operations
    {
      get { return s_Operations; }
    }

    public static Operation[] UnaryOperations
    {
      get { return s_UnaryOperations; }
    }

    public static FunctionAlg[] Functions
    {
      get { return s_Functions; }
    }

    /// <summary>
    /// These singleton accessors let callers write element arrays directly, as Predefined does,
    /// e.g. new LengthExp(x, y, Sub).
    /// </summary>
    public static OpAdd Add
    {
      get { return OpAdd.Instance; }
    }

    public static OpSub Sub
    {
      get { return OpSub.Instance; }
    }

    public static OpMul Mul
    {
      get { return OpMul.Instance; }
    }

    public static OpDiv Div
    {
      get { return OpDiv.Instance; }
    }

    public static OpPercent Percent
    {
      get { return OpPercent.Instance; }
    }

    public static OpUnMinus UnMinus
    {
      get { return OpUnMinus.Instance; }
    }

    public static OpUnPlus UnPlus
    {
      get { return OpUnPlus.Instance; }
    }

    public static OpBracket Bracket
    {
      get { return OpBracket.Instance; }
    }

    public static OpEmptyArg EmptyArg
    {
      get { return OpEmptyArg.Instance; }
    }

    public static MaxFunction Max
    {
      get { return MaxFunction.Instance; }
    }

    public static MinFunction Min
    {
      get { return MinFunction.Instance; }
    }

    /// <summary>
    /// Base for functions called as Name(args). Do receives the evaluated arguments in source order
    /// and returns a number or a Coord, or null when it cannot handle them, which Execute reports
    /// as an error in the function.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class FunctionAlg
    {
      [EditorBrowsable(EditorBrowsableState.Never)]
      public abstract string Ident { get; }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public abstract object Do(object[] args, IExecuteContext context, object callbackData);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class MaxFunction : FunctionAlg
    {
      internal static readonly MaxFunction Instance = new MaxFunction();
      private MaxFunction()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "Max"; }
      }

      /// <summary>
      /// Succeeds only when every argument is a number, giving the largest. With no arguments it
      /// succeeds with double.MinValue, so max() evaluates to that.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      private bool GetMaxNumber(object[] args, out double v)
      {
        v = double.MinValue;
        for (int i = 0; i < args.Length; i ++)
        {
          if (Utils.IsNumber(args[i]))
            v = Math.Max(v, Utils.AsNumber(args[i]));
          else
          {
            return false;
          }
        }
        return true;
      }

      /// <summary>
      /// If all arguments are numbers, the result is a number. Otherwise numbers are turned into
      /// coordinates by the context, and anything that is not a coordinate, such as OpEmptyArg, is
      /// skipped. The largest coordinate is returned, or null when none is left.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object[] args, IExecuteContext context, object callbackData)
      {
        double maxNumber;
        if (GetMaxNumber(args, out maxNumber))
          return maxNumber;

        // With the RefDim.Coord flag set, coordinates are compared by Value alone. Without it they
        // are ordered first by page index, then by column index when both areas are PageColumn,
        // and only then by Value.
        bool horzCoord = (context.GetDim(callbackData) & RefDim.Coord) != 0;
        Coord maxCoord = null;
        for (int i = 0; i < args.Length; i ++)
        {
          Coord c;
          if (Utils.IsNumber(args[i]))
            c = context.NumberToCoord(Utils.AsNumber(args[i]), callbackData);
          else
            c = args[i] as Coord;
          if (c == null)
            continue;
          if (maxCoord == null)
            maxCoord = c;
          else if (horzCoord)
          {
            if (c.Value > maxCoord.Value)
              maxCoord = c;
          }
          else
          {
            // Example without the flag: Coord(page 3, 1) beats Coord(page 2, 50), because the page
            // index decides before the value.
            if (c.PageArea != null && maxCoord.PageArea != null)
            {
              if (c.PageArea.Page.Index > maxCoord.PageArea.Page.Index)
                maxCoord = c;
              else if (c.PageArea.Page.Index == maxCoord.PageArea.Page.Index)
              {
                PageColumn pc1 = c.PageArea as PageColumn;
                PageColumn pc2 = maxCoord.PageArea as PageColumn;
                if (pc1 != null && pc2 != null)
                {
                  if (pc1.Index > pc2.Index)
                    maxCoord = c;
                  else if (pc1.Index == pc2.Index && c.Value > maxCoord.Value)
                    maxCoord = c;
                }
                else if (c.Value > maxCoord.Value)
                  maxCoord = c;
              }
            }
            else if (c.PageArea != null && maxCoord.PageArea == null)
              maxCoord = c;
            else if (c.PageArea != null || maxCoord.PageArea == null)
            {
              // Reached only when neither coordinate has a page area. A coordinate without an area
              // never replaces one that has an area, while one with an area always replaces one
              // without.
              if (c.Value > maxCoord.Value)
                maxCoord = c;
            }
          }
        }
        return maxCoord;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class MinFunction : FunctionAlg
    {
      internal static readonly MinFunction Instance = new MinFunction();

      private MinFunction()
      {
      }

      public override string Ident
      {
        get { return "Min"; }
      }

      /// <summary>
      /// Mirror of GetMaxNumber that starts from double.MaxValue, so min() with no arguments
      /// evaluates to double.MaxValue.
      /// </summary>
      private bool GetMinNumber(object[] args, out double v)
      {
        v = double.MaxValue;
        for (int i = 0; i < args.Length; i ++)
        {
          if (Utils.IsNumber(args[i]))
            v = Math.Min(v, Utils.AsNumber(args[i]));
          else
          {
            return false;
          }
        }
        return true;
      }

      /// <summary>
      /// Same walk as MaxFunction.Do with every comparison reversed. A coordinate with a page area
      /// is still preferred over one without, so it becomes the minimum even when its value is
      /// larger.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object[] args, IExecuteContext context, object callbackData)
      {
        double minNumber;
        if (GetMinNumber(args, out minNumber))
          return minNumber;

        // Example with the flag set: Coord(a, 5) and Coord(b, 3) give the one with value 3,
        // whatever their page areas.
        bool horzCoord = (context.GetDim(callbackData) & RefDim.Coord) != 0;
        Coord minCoord = null;
        for (int i = 0; i < args.Length; i ++)
        {
          Coord c;
          if (Utils.IsNumber(args[i]))
            c = context.NumberToCoord(Utils.AsNumber(args[i]), callbackData);
          else
            c = args[i] as Coord;
          if (c == null)
            continue;
          if (minCoord == null)
            minCoord = c;
          else if (horzCoord)
          {
            if (c.Value < minCoord.Value)
              minCoord = c;
          }
          else
          {
            if (c.PageArea != null && minCoord.PageArea != null)
            {
              if (c.PageArea.Page.Index < minCoord.PageArea.Page.Index)
                minCoord = c;
              else if (c.PageArea.Page.Index == minCoord.PageArea.Page.Index)
              {
                PageColumn pc1 = c.PageArea as PageColumn;
                PageColumn pc2 = minCoord.PageArea as PageColumn;
                if (pc1 != null && pc2 != null)
                {
                  if (pc1.Index < pc2.Index)
                    minCoord = c;
                  else if (pc1.Index == pc2.Index && c.Value < minCoord.Value)
                    minCoord = c;
                }
                else if (c.Value < minCoord.Value)
                  minCoord = c;
              }
            }
            else if (c.PageArea != null && minCoord.PageArea == null)
              minCoord = c;
            else if (c.PageArea != null || minCoord.PageArea == null)
            {
              if (c.Value < minCoord.Value)
                minCoord = c;
            }
          }
        }
        return minCoord;
      }
    }

    /// <summary>
    /// Infix operator known to the compiler. A higher Priority binds tighter (+ and - 4, * and / 5,
    /// % 7, unary 8) and decides how long the operator waits on the compile stack. OperandCount
    /// picks which Do overload Execute calls.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class Operation : Compiler.IOperation
    {
      [EditorBrowsable(EditorBrowsableState.Never)]
      public abstract string Ident { get; }

      /// <summary>
      /// Execute formats the operator through this in its error messages, so they show the symbol.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string ToString()
      {
        return Ident;
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public abstract int Priority { get; }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public virtual int OperandCount
      {
        get { return 2; }
      }

      /// <summary>
      /// Unary overload; only operators whose OperandCount is 1 override it, so calling it on a
      /// binary operator throws NotSupportedException.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public virtual object Do(object op1)
      {
        throw new NotSupportedException();
      }

      /// <summary>
      /// Binary overload. op1 is the left operand and op2 the right, because Execute pops op2
      /// first.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public virtual object Do(object op1, object op2, IExecuteContext context,
        object callbackData)
      {
        throw new NotSupportedException();
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpAdd : Operation
    {
      internal static readonly OpAdd Instance = new OpAdd();

      private OpAdd()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "+"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 4; }
      }

      /// <summary>
      /// Two numbers add up to a number. Otherwise each number is first made a Coord by the
      /// context, and two coordinates add into one that takes op1's page area, or op2's when op1
      /// has none. Example: Coord(A, 10) + Coord(null, 5) gives Coord(A, 15). Any other pair
      /// returns null.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1, object op2, IExecuteContext context,
        object callbackData)
      {
        if (Utils.IsNumber(op1) && Utils.IsNumber(op2))
          return Utils.AsNumber(op1) + Utils.AsNumber(op2);
        if (Utils.IsNumber(op1))
          op1 = context.NumberToCoord(Utils.AsNumber(op1), callbackData);
        if (Utils.IsNumber(op2))
          op2 = context.NumberToCoord(Utils.AsNumber(op2), callbackData);
        Coord op1c = op1 as Coord;
        Coord op2c = op2 as Coord;
        if (op1c != null && op2c != null)
          return new Coord(op1c.PageArea == null ? op2c.PageArea : op1c.PageArea,
            op1c.Value + op2c.Value);
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpSub : Operation
    {
      internal static readonly OpSub Instance = new OpSub();

      private OpSub()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "-"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 4; }
      }

      /// <summary>
      /// Same rules as OpAdd, using subtraction. The page area still comes from op1 first, so
      /// Coord(A, 30) - Coord(B, 10) gives Coord(A, 20).
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1, object op2, IExecuteContext context,
        object callbackData)
      {
        if (Utils.IsNumber(op1) && Utils.IsNumber(op2))
          return Utils.AsNumber(op1) - Utils.AsNumber(op2);
        if (Utils.IsNumber(op1))
          op1 = context.NumberToCoord(Utils.AsNumber(op1), callbackData);
        if (Utils.IsNumber(op2))
          op2 = context.NumberToCoord(Utils.AsNumber(op2), callbackData);
        Coord op1c = op1 as Coord;
        Coord op2c = op2 as Coord;
        if (op1c != null && op2c != null)
          return new Coord(op1c.PageArea == null ? op2c.PageArea : op1c.PageArea,
            op1c.Value - op2c.Value);
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpMul : Operation
    {
      internal static readonly OpMul Instance = new OpMul();

      private OpMul()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "*"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 5; }
      }

      /// <summary>
      /// Only number times number or coordinate times number works. A number on the left is first
      /// made a Coord, so 2 * coord or two coordinates return null, and Execute reports bad operand
      /// types. Example: Coord(A, 40) * 2 gives Coord(A, 80).
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1, object op2, IExecuteContext context,
        object callbackData)
      {
        if (Utils.IsNumber(op1) && Utils.IsNumber(op2))
          return Utils.AsNumber(op1) * Utils.AsNumber(op2);
        if (Utils.IsNumber(op1))
          op1 = context.NumberToCoord(Utils.AsNumber(op1), callbackData);
        Coord op1c = op1 as Coord;
        if (op1c != null && Utils.IsNumber(op2))
          return new Coord(op1c.PageArea, op1c.Value * Utils.AsNumber(op2));
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpDiv : Operation
    {
      internal static readonly OpDiv Instance = new OpDiv();

      private OpDiv()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "/"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 5; }
      }

      /// <summary>
      /// Same shape as OpMul: a coordinate can only be divided by a number and keeps its page area,
      /// e.g. Coord(A, 60) / 2 gives Coord(A, 30). A coordinate on the right returns null.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1, object op2, IExecuteContext context, 
        object callbackData)
      {
        if (Utils.IsNumber(op1) && Utils.IsNumber(op2))
          return Utils.AsNumber(op1) / Utils.AsNumber(op2);
        if (Utils.IsNumber(op1))
          op1 = context.NumberToCoord(Utils.AsNumber(op1), callbackData);
        Coord op1c = op1 as Coord;
        if (op1c != null && Utils.IsNumber(op2))
          return new Coord(op1c.PageArea, op1c.Value / Utils.AsNumber(op2));
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpPercent : Operation
    {
      internal static readonly OpPercent Instance = new OpPercent();

      private OpPercent()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "%"; }
      }

      /// <summary>
      /// Binds tighter than * and /, so 2 * 50 % w compiles to 2 50 w % *, meaning 2 * (50 % w).
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 7; }
      }

      /// <summary>
      /// The left operand must be the percentage as a number. A number on the right gives op2 * op1
      /// / 100, so 50 % 200 is 100. OpEmptyArg on the right is replaced by the context's default
      /// percent coordinate. A Coord on the right is scaled the same way and keeps its page area.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1, object op2, IExecuteContext context, 
        object callbackData)
      {
        if (!Utils.IsNumber(op1))
          return null;
        if (Utils.IsNumber(op2))
          return Utils.AsNumber(op2) * Utils.AsNumber(op1) / 100.0d;
        if (op2 is OpEmptyArg)
          op2 = context.GetDefaultPercentCoord(callbackData);
        Coord op2c = op2 as Coord;
        if (op2c != null)
          return new Coord(op2c.PageArea, op2c.Value * Utils.AsNumber(op1) / 100.0d);
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpUnMinus : Operation
    {
      internal static readonly OpUnMinus Instance = new OpUnMinus();

      private OpUnMinus()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int OperandCount
      {
        get { return 1; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "-"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 8; }
      }

      /// <summary>
      /// Negates a coordinate's Value while keeping its page area, or negates a number; any other
      /// operand returns null.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1)
      {
        Coord op1c = op1 as Coord;
        if (op1c != null)
          return new Coord(op1c.PageArea, -op1c.Value);
        if (Utils.IsNumber(op1))
          return -Utils.AsNumber(op1);
        return null;
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpUnPlus : Operation
    {
      internal static readonly OpUnPlus Instance = new OpUnPlus();

      private OpUnPlus()
      {
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int OperandCount
      {
        get { return 1; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override string Ident
      {
        get { return "+"; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public override int Priority
      {
        get { return 8; }
      }

      /// <summary>
      /// Passes a coordinate or number through unchanged; any other operand returns null so that
      /// Execute can report its type.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override object Do(object op1)
      {
        if (op1 is Coord || Utils.IsNumber(op1))
          return op1;
        return null;
      }
    }

    /// <summary>
    /// Compiled form of a function call as stored in the element array: the function, and how many
    /// arguments it pops when evaluated or printed.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpFunction
    {
      private FunctionAlg _functionAlg;
      private int _operandCount;

      internal OpFunction()
      {
      }

      internal OpFunction(FunctionAlg functionAlg, int operandCount)
      {
        _functionAlg = functionAlg;
        _operandCount = operandCount;
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public FunctionAlg FunctionAlg
      {
        get { return _functionAlg; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public int OperandCount
      {
        get { return _operandCount; }
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpBracket
    {
      internal static readonly OpBracket Instance = new OpBracket();
      private OpBracket()
      {
      }
    }

    /// <summary>
    /// Placeholder for an argument left empty, as in max(,a) or max(a,). Execute pushes it like a
    /// value, OpPercent reads it as "use the default base", and Max and Min skip it.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OpEmptyArg
    {
      internal static readonly OpEmptyArg Instance = new OpEmptyArg();
      private OpEmptyArg()
      {
      }
    }

    /// <summary>
    /// Infix-to-postfix compiler in the shunting-yard style, together with the reverse printer and
    /// the postfix evaluator. All working state lives in locals; the only statics are the character
    /// sets built once from the operator tables.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Compiler
    {
      internal const char c_StartBracketChar = '(';
      internal const char c_EndBracketChar = ')';
      internal const char c_UnaryMinusChar = '-';
      internal const char c_UnaryPlusChar = '+';
      internal const char c_SpaceChar = ' ';
      internal const char c_FunctionParamsDelimChar = ',';
      /// <summary>
      /// Stack-only marker for "(". Its priority of 0 means pushing it never pops anything, and it
      /// stops the popping done for ")" and ",".
      /// </summary>
      internal class StartBracket : IOperation
      {
        private StartBracket()
        {
        }

        public int Priority
        {
          get { return 0; }
        }

        public static StartBracket Instance
        {
          get { return s_Instance; }
        }
        private static StartBracket s_Instance = new StartBracket();
      }

      /// <summary>
      /// Never pushed. Its priority of 1 makes ProcessOperation move every operator above the
      /// nearest "(" to the output.
      /// </summary>
      internal class EndBracket : IOperation
      {
        private EndBracket()
        {
        }

        public int Priority
        {
          get { return 1; }
        }

        public static EndBracket Instance
        {
          get { return s_Instance; }
        }
        private static EndBracket s_Instance = new EndBracket();
      }

      /// <summary>
      /// Stack entry for a function call being compiled. OperandCount counts finished arguments,
      /// and OperandExists tells whether the current argument has content yet, so that empty
      /// arguments can be filled with OpEmptyArg.
      /// </summary>
      internal class Function : IOperation
      {
        public FunctionAlg FunctionAlg;
        public int OperandCount;
        public bool OperandExists;

        public Function(FunctionAlg functionAlg)
        {
          FunctionAlg = functionAlg;
        }

        /// <summary>
        /// Highest priority, so any operator read after the call's ")" moves the call to the output
        /// before that operator is pushed.
        /// </summary>
        public int Priority
        {
          get { return int.MaxValue; }
        }
      }

      static Compiler()
      {
        s_OperatorChars = string.Empty;
        s_UnaryOperatorChars = string.Empty;
        string s;
        foreach (Operation op in s_Operations)
        {
          s = op.Ident;
          for (int i = 0; i < s.Length; i ++)
          {
            char c = s[i];
            if (s_OperatorChars.IndexOf(c) == -1)
              s_OperatorChars += c;
          }
        }
        
        foreach (Operation op in s_UnaryOperations)
        {
          s = op.Ident;
          for (int i = 0; i < s.Length; i ++)
          {
            char c = s[i];
            if (s_UnaryOperatorChars.IndexOf(c) == -1)
              s_UnaryOperatorChars += c;
          }
        }

        s_NumberChars = "0123456789.";
      }

      /// <summary>
      /// Matches the whole ident without regard to case; the first match in array order wins.
      /// </summary>
      private static IOperation GetOperation(Operation[] operations, string ident)
      {
        foreach (Operation op in operations)
        {
          if (string.Compare(ident, op.Ident, true) == 0)
            return op;
        }
        return null;
      }

      /// <summary>
      /// Matches only one-character idents equal to the given char.
      /// </summary>
      private static IOperation GetOperation(Operation[] operations, char ident)
      {
        foreach (Operation op in operations)
        {
          if (op.Ident.Length == 1 && op.Ident[0] == ident)
            return op;
        }
        return null;
      }

      private static FunctionAlg GetFunctionAlg(string ident)
      {
        foreach (FunctionAlg f in Functions)
        {
          if (string.Compare(ident, f.Ident, true) == 0)
            return f;
        }
        return null;
      }

      /// <summary>
      /// Operator stack that also tracks its topmost Function entry; LastFunction returns that
      /// entry for comma handling and argument counting.
      /// </summary>
      internal class OperationStack : System.Collections.CollectionBase
      {
        private Function _lastFunction;
        public void Push(IOperation item)
        {
          InnerList.Add(item);
          if (item is Function)
            _lastFunction = (Function )item;
        }

        /// <summary>
        /// Removes the top entry but returns the entry below it, which is the new top, or null when
        /// the stack is empty. Callers loop with lo = Pop() to move entries to the output one by
        /// one. The last Function is found again by scanning down from the top.
        /// </summary>
        public IOperation Pop()
        {
          if (Count == 0)
            return null;
          RemoveAt(Count - 1);
          IOperation o = Last;
          int i = Count - 1;
          while (i >= 0 && !(this[i] is Function))
            i --;
          if (i < 0)
            _lastFunction = null;
          else
            _lastFunction = (Function) this[i];
          return o;
        }

        public IOperation this[int index]
        {
         get { return (IOperation) InnerList[index]; }
        }         

        public Function LastFunction
        {
          get { return _lastFunction; }
        }
        
        public IOperation Last
        {
          get
          {
            if (Count > 0)
              return (IOperation) InnerList[Count - 1];
            return null;
          }
        }
      }

      internal interface IOperation
      {
        int Priority { get; }
      }

      /// <summary>
      /// Applies one operator to the compile state. Before a push, entries whose priority is at
      /// least op's move to the output, so equal priorities group left to right: a - b + c gives a
      /// b - c +. A ")" instead pops down to its "(" and removes it. If a Function sits below that
      /// "(", its argument count is closed off; otherwise an OpBracket marker is written.
      /// </summary>
      private static bool ProcessOperation(System.Collections.ArrayList expr, 
        OperationStack stack, IOperation op, ref string errorMessage)
      {
        IOperation lo = stack.Last;
        // A "(" has priority 0, so it is pushed without popping anything.
        if (lo != null && op.Priority != 0 && op.Priority <= lo.Priority)
        {
          while (lo != null && lo.Priority >= op.Priority)
          {
            expr.Add(lo);
            lo = stack.Pop();
          }
        }
        if (op != EndBracket.Instance)
          stack.Push(op);
        else
        {
          // An empty stack here means no "(" was open for this ")".
          if (lo == null)
          {
            errorMessage = C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidBrackets;
            return false;
          }
          // Removes the "(" the loop left on top and looks at what lies beneath it.
          lo = stack.Pop();
          if (lo != null)
          {
            Function f = lo as Function;
            if (f == null)
              expr.Add(OpBracket.Instance);
            else
            {
              // A last argument with content counts as an argument. An empty last argument after a
              // comma becomes OpEmptyArg, while empty parentheses, as in max(), leave the count at
              // zero.
              if (f.OperandExists)
                f.OperandCount ++;
              else if (f.OperandCount > 0)
              {
                expr.Add(OpEmptyArg.Instance);
                f.OperandCount ++;
              }
            }
          }
          else
            expr.Add(OpBracket.Instance);
        }
        return true;
      }

      /// <summary>
      /// Simulates the depth of the evaluation stack without values. Each operand adds one; a
      /// binary operator needs two and leaves one; a unary operator needs one; a function needs its
      /// operand count and leaves one; Bracket changes nothing. Returns false as soon as something
      /// would pop from too short a stack, e.g. a b + passes while a + fails at the +. The final
      /// depth is checked by Execute, which needs exactly one value.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static bool CheckCompiledExpression(object[] elements)
      {
        int stackCount = 0;
        foreach (object obj in elements)
        {
          Operation op = obj as Operation;
          if (op != null)
          {
            if (op.OperandCount == 1)
            {
              if (stackCount < 1)
                return false;
            }
            else
            {
              if (stackCount < 2)
                return false;
              stackCount --;
            }
          }
          else
          {
            OpFunction f = obj as OpFunction;
            if (f != null)
            {
              if (stackCount < f.OperandCount)
                return false;
              stackCount -= f.OperandCount - 1;
            }
            else if (obj != Bracket)
              stackCount ++;
          }
        }
        return true;
      }

      /// <summary>
      /// Reads the string left to right. Commas close a function argument, brackets and operators
      /// go through ProcessOperation, characters up to space are skipped, and everything else is
      /// read as a number, a name or a function call. Afterwards the stack is flushed, Function
      /// entries become OpFunction with their final counts, and the result is checked. Example:
      /// "max(a, 2) * 3" compiles to a 2 max/2 3 *.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool Compile(
      string s, out object[] elements, out string errorMessage)
    {
      errorMessage = null;
      elements = null;
      OperationStack stack = new OperationStack();
      System.Collections.ArrayList expr = new System.Collections.ArrayList();
      IOperation op;
      int i = 0;
      while (i < s.Length)
      {
        if (s[i] == c_FunctionParamsDelimChar)
        {
          // A comma outside any function call is an error, and the message carries the comma's
          // position.
          if (stack.LastFunction == null)
          {
            errorMessage = string.Format(
              C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.ParameterWithoutFunction,
              i);
            return false;
          }
          // An argument with no content, as in max(,a), is filled with OpEmptyArg.
          if (!stack.LastFunction.OperandExists)
            expr.Add(OpEmptyArg.Instance);
          // Moves every operator of the finished argument to the output, down to the function's
          // "(" which stays on the stack; a comma with no open "(" below it is rejected.
          op = stack.Last;
          while (op != null && op != StartBracket.Instance)
          {
            expr.Add(op);
            op = stack.Pop();
          }
          if (op == null)
          {
            errorMessage = string.Format(
              C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.ParameterWithoutFunction,
              i);
            return false;
          }
          // The next argument starts out empty.
          stack.LastFunction.OperandExists = false;
          stack.LastFunction.OperandCount ++;
          i ++;
        }
        else if (s[i] == c_StartBracketChar)
        {
          if (!ProcessOperation(expr, stack, StartBracket.Instance, ref errorMessage))
            return false;
          i ++;
        }
        else if (s[i] == c_EndBracketChar)
        {
          if (!ProcessOperation(expr, stack, EndBracket.Instance, ref errorMessage))
            return false;
          i ++;
        }
        else if (s_OperatorChars.IndexOf(s[i]) != -1)
        {
          // Reads the whole run of operator chars, so the "*-" in 2*-3 becomes one token that is
          // split further below.
          int op_start = i;
          while (i < s.Length && s_OperatorChars.IndexOf(s[i]) != -1)
            i ++;
          string id = s.Substring(op_start, i - op_start);
          if (id.Length == 1 && s_UnaryOperatorChars.IndexOf(id[0]) != -1)
          {
            // Looks back past whitespace. At the start, or after ",", "(" or another operator, a
            // lone + or - has no left operand and is read as unary, e.g. the "-" in "(-a)".
            op_start --;
            while (op_start >= 0 && s[op_start] <= c_SpaceChar)
              op_start --;
            if (op_start < 0 || s[op_start] == c_FunctionParamsDelimChar ||
              s[op_start] == c_StartBracketChar || 
              s_OperatorChars.IndexOf(s[op_start]) != -1)
            {
              op = GetOperation(UnaryOperations, id[0]);
              if (op == null)
              {
                errorMessage = string.Format(
                  C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.UnknownUnaryOperation,
                  s[op_start], op_start);
                return false;
              }
              if (!ProcessOperation(expr, stack, op, ref errorMessage))
                return false;
              continue;
            }
          }
          // The binary form wins here because s_Operations lists OpAdd and OpSub before the unary
          // operators.
          op = GetOperation(Operations, id);
          if (op != null)
          {
            // A percent with nothing after it, or followed directly by ")" or ",", gets the identifier
            // "parent" pushed as its right operand; so "50%" compiles as "50 % parent".
            if (op is OpPercent)
            {
              while (i < s.Length && s[i] <= c_SpaceChar)
                i ++;
              if (i >= s.Length || s[i] == c_EndBracketChar || s[i] == c_FunctionParamsDelimChar)
                expr.Add("parent");
            }
            if (!ProcessOperation(expr, stack, op, ref errorMessage))
              return false;
          }
          else
          {
            // A run with no matching operator is tried as a binary operator followed by one unary
            // sign. "*-" becomes * and then unary -, so 2*-3 compiles to 2 3 - *, with that -
            // being unary.
            op = GetOperation(Operations, id.Substring(0, id.Length - 1));
            IOperation nop = GetOperation(UnaryOperations, id[id.Length - 1]);
            if (op == null || nop == null)
            {
              errorMessage = string.Format(
                C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.UnknownOperation,
                id, op_start);
              return false;
            }
            if (!ProcessOperation(expr, stack, op, ref errorMessage))
              return false;
            if (!ProcessOperation(expr, stack, nop, ref errorMessage))
              return false;
          }
        }
        else if (s[i] <= c_SpaceChar)
          i++;
        else
        {
          // Any operand, a function name included, marks the current argument of the innermost
          // open call as non-empty.
          if (stack.LastFunction != null)
            stack.LastFunction.OperandExists = true;
          int idstart = i;
          // A token ends at whitespace, a comma, a bracket or any operator char, so names and
          // numbers cannot contain + - * / %.
          while (i < s.Length && s[i] > c_SpaceChar && s[i] != c_FunctionParamsDelimChar &&
            s[i] != c_StartBracketChar && s[i] != c_EndBracketChar && 
            s_OperatorChars.IndexOf(s[i]) == -1)
            i ++;
          string param = s.Substring(idstart, i - idstart);
          while (i < s.Length && s[i] <= c_SpaceChar)
            i ++;
          // A name followed by "(" after optional spaces is a function call, and an unknown name
          // is an error carrying its position.
          if (i < s.Length && s[i] == c_StartBracketChar)
          {
            FunctionAlg f = GetFunctionAlg(param);
            if (f == null)
            {
              errorMessage = string.Format(
                C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.UnknownFunction,
                param, idstart);
              return false;
            }
            if (!ProcessOperation(expr, stack, new Function(f), ref errorMessage))
              return false;
          }
          else
          {
            int res_int;
            // A token is tried as an integer, then as a double, and is otherwise kept as an
            // identifier string, which Execute later passes to TranslateIdent.
            if (Utils.TryParseInt(param, out res_int))
              expr.Add(res_int);
            else
            {
              double res_double;
              if (Utils.TryParseDouble(param, out res_double))
                expr.Add(res_double);
              else
                expr.Add(param);
            }
          }
        }
      }
      // Every remaining operator goes to the output. A "(" still on the stack means an unclosed
      // bracket, and Compile then returns false with errorMessage left null.
      op = stack.Last;
      while (op != null)
      {
        if (op == StartBracket.Instance)
          return false;
        expr.Add(op);
        op = stack.Pop();
      }
      elements = expr.ToArray();
      // Function entries stayed mutable while their arguments were counted; they are replaced by
      // OpFunction records that carry the final count.
      for (int j = 0; j < elements.Length; j ++)
      {
        Function f = elements[j] as Function;
        if (f != null)
          elements[j] = new OpFunction(f.FunctionAlg, f.OperandCount);
      }
      if (!CheckCompiledExpression(elements))
      {
        errorMessage = C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidExpression;
        return false;
      }
      return true;
    }

      /// <summary>
      /// Rebuilds infix text from a postfix array with a stack of partial strings. A unary operator
      /// prefixes its operand with no space, a binary one joins its operands with spaces, a
      /// function prints Name(a,b), and Bracket wraps the top in parentheses. Grouping comes only
      /// from Bracket markers: a b + Bracket c * prints "(a + b) * c".
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static string Decompile(object[] elements)
      {
        Stack s = new Stack();
        foreach (object obj in elements)
        {
          Operation op = obj as Operation;
          if (op != null)
          {
            if (op.OperandCount == 1)
              s.Push(string.Format(Utils.FloatFormatInfo,
                "{0}{1}", op.Ident, s.Pop()));
            else
            {
              // The right operand is on top, so it is popped first. A percent prints as "50 %
              // parent", which compiles back to the same elements because the % is now followed by
              // an operand.
              object op2 = s.Pop();
              object op1 = s.Pop();
              s.Push(string.Format(Utils.FloatFormatInfo,
                "{0} {1} {2}", op1, op.Ident, op2));
            }
          }
          else
          {
            OpFunction f = obj as OpFunction;
            if (f != null)
            {
              System.Text.StringBuilder sb = new System.Text.StringBuilder();
              // Arguments are popped last first, and each is inserted at the front together with a
              // comma: b and then a give "b," and then "a,b,". The trailing comma is removed
              // below.
              for (int i = 0; i < f.OperandCount; i ++)
              {
                sb.Insert(0, c_FunctionParamsDelimChar);
                sb.Insert(0, string.Format(Utils.FloatFormatInfo,
                  "{0}", s.Pop()));
              }
              if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);
              s.Push(f.FunctionAlg.Ident + c_StartBracketChar + sb + c_EndBracketChar);
            }
            else if (obj == Bracket)
            {
              s.Push(c_StartBracketChar + 
                string.Format(Utils.FloatFormatInfo, "{0}", s.Pop()) +
                c_EndBracketChar);
            }
            else
              s.Push(obj);
          }
        }
        return string.Format(Utils.FloatFormatInfo, "{0}", s.Pop());
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static string UnaryOperatorChars
      {
        get { return s_UnaryOperatorChars; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static string OperatorChars
      {
        get { return s_OperatorChars; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static string NumberChars
      {
        get { return s_NumberChars; }
      }

      /// <summary>
      /// Evaluates a postfix array on a value stack. Identifier strings are pushed after
      /// TranslateIdent, Unit and LengthBase values after TranslateLength, and numbers and
      /// OpEmptyArg as they are. Operators and functions pop their operands and push what their Do
      /// returns. A null from Do or from the context ends evaluation with a message naming the
      /// element; on success pageArea and value hold the single remaining coordinate.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static bool Execute(IExecuteContext context, object[] elements, 
        object callbackData, out PageAreaBase pageArea, out double value,
        out string errorMessage)
      {
        errorMessage = null;
        pageArea = null;
        value = 0;
        Stack s = new Stack();
        foreach (object obj in elements)
        {
          // Bracket markers matter only for printing.
          if (obj is OpBracket)
            continue;
          Operation op = obj as Operation;
          if (op != null)
          {
            // Guards the pops below, so an array short of operands gives a message instead of an
            // empty-stack exception.
            if (op.OperandCount > s.Count)
            {
              errorMessage = string.Format(
                C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidNumberOfOperationOperands,
                op, s.Count, op.OperandCount);
              return false;
            }
            if (op.OperandCount == 1)
            {
              object op1 = s.Pop();
              object __op1 = op.Do(op1);
              if (__op1 == null)
              {
                errorMessage = string.Format(
                  C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidUnaryOperationOperandType,
                  op, op1.ToString(), op1.GetType().ToString());
                return false;
              }
              s.Push(__op1);
            }
            else
            {
              // The right operand is on top, so for 2 - 5 the 5 is popped first and Do(2, 5) is
              // called.
              object op2 = s.Pop();
              object op1 = s.Pop();
              object __op = op.Do(op1, op2, context, callbackData);
              if (__op == null)
              {
                errorMessage = string.Format(
                  C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidOperationOperandType,
                  op, op1.ToString(), op1.GetType().ToString(),
                  op2.ToString(), op2.GetType().ToString());
                return false;
              }
              s.Push(__op);
            }
          }
          else
          {
            OpFunction f = obj as OpFunction;
            if (f != null)
            {
              object[] args = new object[f.OperandCount];
              // Filling from the end keeps the arguments in source order: max(a, b) gives args[0]
              // = a and args[1] = b.
              for (int i = args.Length - 1; i >= 0; i --)
                args[i] = s.Pop();
              object res = f.FunctionAlg.Do(args, context, callbackData);
              if (res == null)
              {
                errorMessage = string.Format(
                  C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.ErrorInFunction,
                  f.FunctionAlg.Ident, f.OperandCount);
                return false;
              }
              s.Push(res);
            }
            else
            {
              string ident = obj as string;
              if (ident != null)
              {
                // Without a context, any identifier fails as invalid.
                object res = context == null ? null : context.TranslateIdent(ident, callbackData);
                if (res == null)
                {
                  errorMessage = string.Format(
                    C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidIdent,
                    ident);
                  return false;
                }
                s.Push(res);
              }
              else if (Utils.IsNumber(obj))
                s.Push(obj);
              else if (obj is OpEmptyArg)
                s.Push(obj);
              else
              {
                LengthBase len;
                // A Unit is evaluated through its LengthBase form.
                if (obj is Unit)
                  len = ((Unit) obj).AsUnit;
                else
                  len = obj as LengthBase;
                if (len != null)
                {
                  object res = context.TranslateLength(len, callbackData);
                  if (res == null)
                  {
                    errorMessage = string.Format(
                      C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidLength,
                      len.ToString());
                    return false;
                  }
                  s.Push(res);
                }
                else
                {
                  errorMessage = string.Format(
                    C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.UnknownObjectInExpression,
                    obj.GetType().Name);
                  return false;
                }
              }
            }
          }
        }
        // Exactly one value must remain; a bare number is turned into a coordinate by the context, or
        // kept with no page area when there is none.
        if (s.Count == 1)
        {
          object o = s.Pop();
          Coord p = o as Coord;
          if (p != null)
          {
            pageArea = p.PageArea;
            value = p.Value;
            return true;
          }
          if (Utils.IsNumber(o))
          {
            p = context == null ? new Coord(null, Utils.AsNumber(o)) : context.NumberToCoord(Utils.AsNumber(o), callbackData);
            pageArea = p.PageArea;
            value = p.Value;
            return true;
          }
        }
        errorMessage = C1.FenleVel.Localization.Strings.LengthExpCompiler.Errors.InvalidExpression;
        return false;
      }

      private static string s_OperatorChars;
      private static string s_NumberChars;
      private static string s_UnaryOperatorChars;
    }

    /// <summary>
    /// Ready-made expressions built directly in postfix order from LengthRef.Predefined references;
    /// Values lists all six of them.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Predefined
    {
      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp RightAlign
      {
        get { return s_RightAlign; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp BottomAlign
      {
        get { return s_BottomAlign; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp HorzCenterAlign
      {
        get { return s_HorzCenterAlign; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp VertCenterAlign
      {
        get { return s_VertCenterAlign; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp HorzCenter
      {
        get { return s_HorzCenter; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp VertCenter
      {
        get { return s_VertCenter; }
      }

      [EditorBrowsable(EditorBrowsableState.Never)]
      public static LengthExp[] Values
      {
        get { return s_Values; }
      }

      /// <summary>
      /// ParentRight SelfWidth Sub means ParentRight - SelfWidth.
      /// </summary>
      private static LengthExp s_RightAlign = 
        new LengthExp(LengthRef.Predefined.ParentRight, LengthRef.Predefined.SelfWidth, Sub);
      private static LengthExp s_BottomAlign = 
        new LengthExp(LengthRef.Predefined.ParentBottom, LengthRef.Predefined.SelfHeight, Sub);
      /// <summary>
      /// Postfix for (ParentWidth - SelfWidth) / 2; if the references evaluate to 100 and 40, the
      /// result is 30.
      /// </summary>
      private static LengthExp s_HorzCenterAlign = 
        new LengthExp(
        LengthRef.Predefined.ParentWidth, LengthRef.Predefined.SelfWidth, Sub, 
        2, Div);
      private static LengthExp s_VertCenterAlign = 
        new LengthExp(
        LengthRef.Predefined.ParentHeight, LengthRef.Predefined.SelfHeight, Sub, 
        2, Div);
      /// <summary>
      /// Postfix for SelfHeight / 2.
      /// </summary>
      private static LengthExp s_VertCenter = 
        new LengthExp(
        LengthRef.Predefined.SelfHeight, 
        2, Div);
      private static LengthExp s_HorzCenter = 
        new LengthExp(
        LengthRef.Predefined.SelfWidth, 
        2, Div);
      /// <summary>
      /// Static field initialisers run in text order, so the six fields above are already set when
      /// this array is built.
      /// </summary>
      private static LengthExp[] s_Values = new LengthExp[]
      {
        s_RightAlign, s_BottomAlign, s_HorzCenterAlign, s_VertCenterAlign,
        s_VertCenter, s_HorzCenter
      };
    }

    /// <summary>
    /// Value produced during evaluation, possibly tied to a page area; the area is null for a
    /// number converted without a context.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Coord
    {
      [EditorBrowsable(EditorBrowsableState.Never)]
      public PageAreaBase PageArea;
      [EditorBrowsable(EditorBrowsableState.Never)]
      public double Value;

      [EditorBrowsable(EditorBrowsableState.Never)]
      public Coord(PageAreaBase pageArea, double value)
      {
        PageArea = pageArea;
        Value = value;
      }
    }

    /// <summary>
    /// Callbacks that give names and numbers their meaning during evaluation. TranslateIdent serves
    /// identifier strings and TranslateLength serves lengths. NumberToCoord is used when a number
    /// meets a coordinate or is the final result, GetDefaultPercentCoord for a percent with an
    /// empty base, and GetDim for how Max and Min compare. Execute passes callbackData unchanged to
    /// each call.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IExecuteContext
    {
      [EditorBrowsable(EditorBrowsableState.Never)]
      object TranslateIdent(string ident, object callbackData);
      [EditorBrowsable(EditorBrowsableState.Never)]
      object TranslateLength(LengthBase length, object callbackData);
      RefDim GetDim(object callbackData);
      [EditorBrowsable(EditorBrowsableState.Never)]
      Coord NumberToCoord(double number, object callbackData);
      [EditorBrowsable(EditorBrowsableState.Never)]
      Coord GetDefaultPercentCoord(object callbackData);
    }
  }
}
