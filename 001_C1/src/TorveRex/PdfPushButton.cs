using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace C1.TorveRex
{
	internal class PdfPushButton : PdfFieldBase
	{
		internal ButtonLayout _layout;
		internal ActionCollection _actions;
		internal int _imageIndex;
		internal PdfImage _img;
		internal Image _image;
		internal bool _active;

		/// <summary>
		/// Initializes a new instance of the PdfPushButton class.
		/// </summary>
		public PdfPushButton()
		{
			// Push buttons start with an opaque light gray background instead of the transparent
			// base default.
			BackColor = Color.FromArgb(255, 192, 192, 192);
			_actions = new ActionCollection(this);
			_options |= PdfAcrofieldFlags.PushButton;
		}

		/// <summary>
		/// Gets or sets main image and caption position.
		/// </summary>
		public ButtonLayout Layout
		{
			get { return _layout; }
			set { _layout = value; }
		}
		/// <summary>
		/// Gets or sets the button main image.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether the button can respond to user interaction.
		/// </summary>
		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}
		/// <summary>
		/// Gets a collection of actions for all button events.
		/// </summary>
		public ActionCollection Actions
		{
			get { return _actions; }
		}
		/// <summary>
		/// Gets or sets a click action for the button.
		/// </summary>
		public Action Click
		{
			get
			{
				// Click is the first Released action, or null when there is none.
				if (Actions.Released.Count == 0)
					return null;
				
				return Actions.Released[0];
			}
			set 
			{
				// Setting Click replaces every Released action; null leaves the list empty.
				Actions.Released.Clear();
				if (value != null)
					Actions.Released.Add(value);
			}
		}

		internal override PdfFieldType FieldType
		{
			get { return PdfFieldType.PushButton; }
		}

		#region Internal types
		internal class Action
		{
			private ButtonAction _actionType;
			private string _cmd;

			/// <summary>
			/// Initializes a new instance of the PdfPushButton.Action class.
			/// </summary>
			public Action()
				:this(ButtonAction.CallMenu)
			{
			}
			/// <summary>
			/// Initializes a new instance of the PdfPushButton.Action class with the given button action type.
			/// </summary>
			/// <param name="actionType">A button action type.</param>
			public Action(ButtonAction actionType)
				:this(actionType, string.Empty)
			{
			}
			/// <summary>
			/// Initializes a new instance of the PdfPushButton.Action class with the given 
			/// button action type and command.
			/// </summary>
			/// <param name="actionType">A button action type.</param>
			/// <param name="cmd">A command associated with this action.</param>
			public Action(ButtonAction actionType, string cmd)
			{
				_actionType = actionType;
				_cmd = cmd;
			}

			/// <summary>
			/// Gets or sets an action type for this PdfPushButton.Action.
			/// </summary>
			public ButtonAction ActionType
			{
				get { return _actionType; }
				set { _actionType = value; }
			}
			/// <summary>
			/// Gets or sets a command for this PdfPushButton.Action.
			/// </summary>
			public string Command
			{
				get { return _cmd; }
				set { _cmd = value; }
			}
			/// <summary>
			/// Gets page number casted from Command, in case ActionType equals GotoPage.
			/// </summary>
			public int PageNo
			{
				get 
				{
					int no;
					// A command that is not an integer gives -1.
					if (int.TryParse(Command, out no))
						return no;
					
					return -1;
				}
				set
				{
					Command = value.ToString();
				}
			}

			#region Internal methods
			/// <summary>
			/// Writes the action object and, for OpenFile, a file spec object right after it.
			/// Object numbers below are computed as offsets from this object, so objects must be
			/// written in exactly this order and count.
			/// </summary>
			internal void Write(TorveRexDocumentBase doc, PdfPushButton button, bool next)
			{
				var objPos = doc.BeginObj("Push button action (acrofield)");
				doc.BeginDict();
				switch (this.ActionType)
				{
					case ButtonAction.CallMenu:
						doc.AddDictEntry("N", string.Format("/{0}", Command));
						doc.AddDictEntry("S", "/Named");
						break;
					case ButtonAction.OpenUrl:
						doc.AddDictEntry("URI", Command, true);
						doc.AddDictEntry("S", "/URI");
						break;
					case ButtonAction.OpenFile:
						// The file spec is the object written right after this one, at the end of
						// this method.
						doc.AddDictEntry("F", doc.FmtReference(objPos + 1));
						doc.AddDictEntry("S", "/Launch");
						doc.AddDictEntry("NewWindow", "true");
						break;
					case ButtonAction.GotoPage:
						// The destination is found by counting the objects written between this
						// action and the page. The base offset is the page index clamped at 0,
						// plus 4; e.g. PageNo 3 gives 6 before adding actions and fields.
						int nextObj = System.Math.Max(0, this.PageNo - 1) + 4;
						bool found = false;
						// Adds the objects of every action that follows this one in enumeration
						// order. Matching uses Equals on Action, so it stops at the first
						// occurrence of this instance.
						foreach (List<Action> actions in button.Actions)
							foreach (Action action in actions)
								if (found)
								{
									nextObj += action.GetObjectCount(doc);
								}
								else if (action.Equals(this))
								{
									found = true;
								}

						int myPos = doc._acrofields.IndexOf(button);
						for (int i = 0; i < doc._acrofields.Count; i++)
						{
							// Fields up to and including this button are skipped, except radio
							// buttons, which are counted wherever they are placed.
							if (i <= myPos && !(doc._acrofields[i]._field is PdfRadioButton))
								continue;
							nextObj += doc._acrofields[i].GetObjectCount(doc);
						}

						doc.AddDictEntry("D", string.Format("[{0}/Fit]", doc.FmtReference(objPos + nextObj)));
						doc.AddDictEntry("S", "/GoTo");
						break;
					case ButtonAction.ClearFields:
						StringBuilder sb = new StringBuilder();
						if (!string.IsNullOrEmpty(Command))
						{
							// Field names may be separated by spaces, commas or semicolons.
							string[] names = Command.Split(new char[] { ' ', ',', ';' });
							foreach (string name in names)
								sb.AppendFormat("({0})", name);
							doc.AddDictEntry("Fields", string.Format("[{0}]", sb.ToString()));
						}
						doc.AddDictEntry("Flags", "1");
						doc.AddDictEntry("S", "/ResetForm");
						break;
					case ButtonAction.ShowField:
						// ShowField is written as a Hide action with H false, which makes the
						// target visible.
						doc.AddDictEntry("H", "false");
						doc.AddDictEntry("S", "/Hide");
						doc.AddDictEntry("T", Command, true);
						break;
					case ButtonAction.HideField:
						doc.AddDictEntry("S", "/Hide");
						doc.AddDictEntry("T", Command, true);
						break;
					default:
						break;
				}
				if (next)
					doc.AddDictEntry("Next", string.Format("{0} 0 R", objPos + GetObjectCount(doc)));
				doc.EndDict();
				doc.EndObj();

				if (this.ActionType == ButtonAction.OpenFile)
				{
					doc.BeginObj("File name (acrofield)");
					doc.BeginDict();
					// Directory separators become '/', the separator used in PDF file
					// specifications.
					doc.AddDictEntry("F", Command.Replace(Path.DirectorySeparatorChar, '/'), true);
					doc.AddDictEntry("Type", "/Filespec");
					doc.EndDict();
					doc.EndObj();
				}
			}

			internal int GetObjectCount(TorveRexDocumentBase doc)
			{
				// Must match what Write emits: one object per action, two for OpenFile (action
				// plus file spec).
				if (ActionType != ButtonAction.OpenFile)
					return 1;
				
				return 2;
			}
			#endregion
		}

		internal class ActionCollection : IEnumerable
		{
			#region Enumerator
			/// <summary>
			/// The PdfPushButton.ActionCollection.Enumerator enumerates PdfPushButton.Actions
			/// in Released, Pressed, GotFocus, LostFocus, MouseEnter, MouseLeave order.
			/// </summary>
			class Enumerator : IEnumerator
			{
				/// <summary>
				/// Current actions change.
				/// </summary>
				public ButtonStateChange CurrentChange;

				/// <summary>
				/// ActionCollection which is enumerating.
				/// </summary>
				public ActionCollection Actions;

				private bool nextChange;

				public Enumerator(ActionCollection actions)
				{
					CurrentChange = ButtonStateChange.Released;
					Actions = actions;
				}

				#region IEnumerator Members
				/// <summary>
				/// Steps to the next non-empty list after the current change. Relies on
				/// ButtonStateChange values running consecutively from Released to MouseLeave.
				/// Returns an empty list when none remain, which ends the enumeration.
				/// </summary>
				List<Action> GetNext(ref ButtonStateChange change)
				{
					List<Action> result = null;

					if (!nextChange)
					{
						nextChange = true;
						// On the first call, steps back one so the first increment lands on
						// Released itself.
						change--;
					}

					do
					{
						// Past MouseLeave there is nothing left; result stays null or holds an
						// empty list.
						if (change >= ButtonStateChange.MouseLeave)
							break;

						change++;
						result = Actions[change];
					}
					while (result == null || result.Count == 0);

					if (result == null)
						return new List<Action>();

					return result;
				}

				public object Current
				{
					get
					{
						return Actions[CurrentChange];
					}
				}

				public bool MoveNext()
				{
					return (GetNext(ref CurrentChange).Count > 0);
				}

				public void Reset()
				{
					CurrentChange = ButtonStateChange.Released;
					nextChange = false;
				}

				#endregion
			}
			#endregion

			List<Action> _gotFocusActions;
			List<Action> _lostFocusActions;
			List<Action> _mouseEnterActions;
			List<Action> _mouseLeaveActions;
			List<Action> _pressedActions;
			List<Action> _releasedActions;
			PdfPushButton _owner;

			internal ActionCollection(PdfPushButton owner)
			{
				_gotFocusActions = new List<Action>();
				_lostFocusActions = new List<Action>();
				_mouseEnterActions = new List<Action>();
				_mouseLeaveActions = new List<Action>();
				_pressedActions = new List<Action>();
				_releasedActions = new List<Action>();
				_owner = owner;
			}

			public PdfPushButton Owner
			{
				get { return _owner; }
			}

			/// <summary>
			/// An unknown change gives null.
			/// </summary>
			public List<Action> this[ButtonStateChange change]
			{
				get
				{
					switch (change)
					{
						case ButtonStateChange.GotFocus:
							return _gotFocusActions;
						case ButtonStateChange.LostFocus:
							return _lostFocusActions;
						case ButtonStateChange.MouseEnter:
							return _mouseEnterActions;
						case ButtonStateChange.MouseLeave:
							return _mouseLeaveActions;
						case ButtonStateChange.Pressed:
							return _pressedActions;
						case ButtonStateChange.Released:
							return _releasedActions;
						default:
							return null;
					}
				}
			}

			public Action this[ButtonStateChange change, int index]
			{
				get
				{
					List<Action> actions = this[change];
					if (actions != null)
						return actions[index];
					
					return null;
				}
				set
				{
					List<Action> actions = this[change];
					// Unlike the getter, the setter throws for an unknown change.
					if (actions == null)
						throw new ArgumentOutOfRangeException("change");
					actions[index] = value;
				}
			}
			public List<Action> GotFocus
			{
				get { return _gotFocusActions; }
			}
			public List<Action> LostFocus
			{
				get { return _lostFocusActions; }
			}
			public List<Action> MouseEnter
			{
				get { return _mouseEnterActions; }
			}
			public List<Action> MouseLeave
			{
				get { return _mouseLeaveActions; }
			}
			public List<Action> Pressed
			{
				get { return _pressedActions; }
			}
			public List<Action> Released
			{
				get { return _releasedActions; }
			}

			public void Clear()
			{
				_gotFocusActions.Clear();
				_lostFocusActions.Clear();
				_mouseEnterActions.Clear();
				_mouseLeaveActions.Clear();
				_pressedActions.Clear();
				_releasedActions.Clear();
			}

			#region IEnumerable Members
			/// <summary>
			/// Implements IEnumerable
			/// </summary>
			/// <returns>An IEnumerator that represents the current instance.</returns>
			IEnumerator IEnumerable.GetEnumerator()
			{
				// Yields only non-empty action lists, each as a List<Action>.
				return new Enumerator(this);
			}
			#endregion
		}
		#endregion
	}
}
