/*
 * Event data that holds one IRtfContent reference, set in the constructor and read-only after
 * that.
 */
using System;
using C1.ElbeLio.Objects;

namespace C1.ElbeLio
{
	internal class RtfPageAddedArgs : EventArgs
	{
		public readonly IRtfContent Content;
		public RtfPageAddedArgs(IRtfContent content)
		{
			Content = content;
		}
	}
}
