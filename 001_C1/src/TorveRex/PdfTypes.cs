/*
 * Names the bookmark link slots and the attachment icon kinds.
 */
namespace C1.TorveRex
{
	internal enum BookmarkInfoEnum
	{
		Parent = 0,
		FirstChild = 1,
		LastChild = 2,
		Previous = 3,
		Next = 4,
		ChildCount = 5
	}

	internal enum AttachmentIconEnum
	{
		Paperclip = 0,
		PushPin = 1,
		Tag = 2,
		Graph = 3
	}
}
