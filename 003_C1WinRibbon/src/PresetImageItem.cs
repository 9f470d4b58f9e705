/*
 * Holds one preset image, either as an index for a size-specific lookup or as a ready Image, and
 * uses its name as both display text and hash key.
 */
using System.Drawing;

namespace C1.Win.Ribbon
{
	internal class PresetImageItem
	{
		private int _imageIndex;
		private string _imageName;
		private Image _image;
		private int _size;

		internal PresetImageItem(int size, int imageIndex, string imageName)
		{
			_size = size;
			_imageIndex = imageIndex;
			_imageName = imageName;
		}

		internal PresetImageItem(int size, Image image, string imageName)
		{
			_size = size;
			_imageIndex = -1;
			_imageName = imageName;
			_image = image;
		}

		internal int ImageIndex
		{
			get { return _imageIndex; }
		}

		internal Image Image
		{
			get
			{
				// The lookup runs once and is cached in _image. Only sizes 16, 20 and 32 map to a
				// lookup, so any other size leaves Image null. Index -1, set by the Image-based
				// constructor, also skips the lookup.
				if (_image == null && _imageIndex >= 0)
				{
					switch (_size)
					{
						case 16:
							_image = PresetImageManager.GetSmallImage(_imageIndex);
							break;
						case 20:
							_image = PresetImageManager.GetMediumImage(_imageIndex);
							break;
						case 32:
							_image = PresetImageManager.GetLargeImage(_imageIndex);
							break;
					}
				}
				return _image;
			}
		}

		public override int GetHashCode()
		{
			return _imageName.GetHashCode();
		}

		public override string ToString()
		{
			return _imageName;
		}
	}
}
