/*
 * Links an item to an image, held as an Image object or as an encoded and optionally compressed
 * byte buffer, or looked up by ItemName in the owner's dictionary. When a document exists and does
 * not keep images, setting Image encodes it with SaveImageToMemory, which records the document's
 * compression level in _compression. GetImage later decodes the buffer using that same level.
 * Native serialization writes the level and then the data, and the XML and OpenXml paths choose
 * the element that matches the stored type. GetImage also reports whether the caller owns the
 * returned image and must dispose it.
 */
using C1.Zip;
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using C1.FenleVel.NativeSerialization;
using C1.FenleVel.Serialization;

namespace C1.FenleVel
{
    /// <summary>
    /// Data holds an Image, a byte buffer or null; a buffer decodes correctly only while
    /// _compression matches the level it was written with.
    /// </summary>
    [C1ClassSerialization(true), EditorBrowsable(EditorBrowsableState.Never)]
    public class DictionaryImageLink : DictionaryItemLink
    {
        /// <summary>Initializes a new instance of the <see cref="DictionaryImageLink"/> class.</summary>
        internal DictionaryImageLink() { }
        /// <summary>Initializes a new instance of the <see cref="DictionaryImageLink"/> class.</summary>
        /// <param name="owner">Owner.</param>
        public DictionaryImageLink(IDictionaryItemLinkOwner owner) : base (owner) { }

        /// <summary>
        /// Set by SaveImageToMemory, native deserialization or the Compression XML attribute;
        /// LoadImageFromMemory reads it to decide whether to decompress.
        /// </summary>
        private C1.Zip.CompressionLevelEnum _compression;

        [EditorBrowsable(EditorBrowsableState.Never), System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false), SmartAssembly.Attributes.DoNotObfuscate]
        internal new const int c_pidFirst = 1001;
        private const int c_pidData = 1001;
        private const int c_pidCompression = 1002;

        internal override void NS_Serialize(NativeSerialization.C1WriterBase writer)
        {
            base.NS_Serialize(writer);
            // Written even when the data is an Image or null, unlike the data itself.
            writer.WriteEnumProp(c_pidCompression, (long)_compression);
            writer.WriteObjectPropIfNotNull(c_pidData, DataInt, false, true);
        }
        internal override void NS_DeserializeProp(NativeSerialization.C1ReaderBase reader)
        {
            switch(reader.PropId)
            {
                case c_pidData:
                    DataInt = reader.ReadObject();
                    break;
                case c_pidCompression:
                    _compression = (C1.Zip.CompressionLevelEnum)reader.ReadEnum();
                    break;
                default:
                    base.NS_DeserializeProp(reader);
                    break;
            }
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeCompression()
        {
            // The XML attribute is left out for uncompressed links.
            return _compression != CompressionLevelEnum.NoCompression;
        }
        [XmlAttribute("Compression")]
        private string SerializeCompression
        {
            // Enum.ToString gives the member name, such as BestSpeed for 1, or the plain number
            // when no member has that value.
            get { return ((CompressionLevel)_compression).ToString(); }
            set 
            { 
                // Parses a member name of the private enum and keeps its number, so
                // "BestCompression" gives 9; any name that fails to parse becomes -1.
                try { _compression = (CompressionLevelEnum)Enum.Parse(typeof(CompressionLevel), value); }
                catch { _compression = (CompressionLevelEnum)(-1); }
            }
        }

        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeImage()
        {
            // True only for an Image object; byte buffers go to the ImageData element instead.
            return DataInt is System.Drawing.Image;
        }
        [XmlElement("Image"), C1C1dOnlySerializable, C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private C1DImageData _image { get { return new C1DImageData((System.Drawing.Image)DataInt); } set { DataInt = value.Image; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeImageData()
        {
            return DataInt is byte[];
        }
        [XmlElement("ImageData"), C1C1dOnlySerializable, C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private C1DData _imageData { get { return new C1DData((byte[])DataInt); } set { DataInt = value.Data; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeMetafile()
        {
            // Never written, but the setter below still accepts metafile bytes when read.
            return false;
        }
        [XmlElement("Metafile"), C1C1dOnlySerializable, C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private C1DData _metafile { get { return new C1DData((byte[])DataInt); } set { DataInt = value.Data; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeOpenXmlMetafile()
        {
            return false;
        }
        [XmlElement("OpenXmlMetafile"), C1OpenXmlOnlySerializable, C1OpenXmlSerialization(true, "/images"), C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private Serialization.Serializer.ByteData _openXmlMetafile { get { return new C1.FenleVel.Serialization.Serializer.ByteData((byte[])DataInt); } set { DataInt = value.Data; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        private bool ShouldSerializeOpenXmlImageData()
        {
            return DataInt is byte[];
        }
        [XmlElement("OpenXmlImageData"), C1OpenXmlOnlySerializable, C1OpenXmlSerialization(true, "/images"), C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private Serialization.Serializer.ByteData _openXmlImageData { get { return new C1.FenleVel.Serialization.Serializer.ByteData((byte[])DataInt); } set { DataInt = value.Data; } }
        [System.Reflection.Obfuscation(Exclude = true), SmartAssembly.Attributes.DoNotObfuscate]
        protected bool ShouldSerializeOpenXmlImage()
        {
            return DataInt is System.Drawing.Image;
        }
        [XmlElement("OpenXmlImage"), C1OpenXmlOnlySerializable, C1OpenXmlSerialization(true, "/images"), C1TypeSerialization(C1TypeSerializationEnum.None), EditorBrowsable(EditorBrowsableState.Never)]
        private System.Drawing.Image _openXmlImage { get { return (System.Drawing.Image)DataInt; } set { DataInt = value; } }

        private byte[] SaveImageToMemory(System.Drawing.Image image)
        {
            // Stored in the field because LoadImageFromMemory needs it later to decode the buffer;
            // with no document, nothing is compressed.
            _compression = Document != null ? Document.ImageCompressionLevel : CompressionLevelEnum.NoCompression;

            // Compress
            MemoryStream ms = GraphicsUtils.SaveImageToStream(image, image.RawFormat, true);
            // A null stream makes the method return null, which the Image setter then stores as
            // empty data.
            if(ms == null)
                return null;
            byte[] res = null;
            if(_compression == CompressionLevelEnum.NoCompression)
                res = ms.ToArray();
            else
                using(MemoryStream cms = Utils.Compress(ms, _compression))
                    res = cms.ToArray();
            ms.Dispose();
            return res;
        }
        private System.Drawing.Image LoadImageFromMemory(byte[] buf)
        {
            // Uncompressed buffers are decoded directly, outside the try below.
            if(_compression == CompressionLevelEnum.NoCompression)
                return GraphicsUtils.LoadImageFromMemory(buf);
            using(MemoryStream ms = new MemoryStream(buf))
            {
                // Only the image decoding is guarded; dms is left open because Image.FromStream
                // needs its stream for as long as the image lives.
                MemoryStream dms = Utils.Decompress(ms);
                try
                {
                    return System.Drawing.Image.FromStream(dms);
                }
                catch
                {
                    // A buffer that decompresses to unreadable data yields no image.
                    return null;
                }
            }
        }
        internal void GetImage(out System.Drawing.Image image, out bool disposeImage)
        {
            image = null;
            disposeImage = false;
            object data = Data;
            // An Image held by the link or by the dictionary is returned as is, and the caller
            // must not dispose it.
            if ((image = data as System.Drawing.Image) != null)
                return;
            byte[] buf = data as byte[];
            // Load image from memory buffer
            if (buf != null)
            {
                // Decoding a buffer creates a new Image on each call; the caller owns it, so
                // disposeImage is set to true.
                image = LoadImageFromMemory(buf);
                if (image != null)
                    disposeImage = true;
            }
        }
        internal ImageInfo GetImage()
        {
            System.Drawing.Image image;
            bool disposeImage;
            GetImage(out image, out disposeImage);
            return new ImageInfo(image, disposeImage);
        }
        /// <summary>
        /// Pairs an image with its ownership flag so it can be used in a using block. Dispose
        /// releases only images the pair owns and clears Image, so a second call does nothing.
        /// </summary>
        internal class ImageInfo : IDisposable
        {
            public System.Drawing.Image Image;
            public bool DisposeImage;

            /// <summary>
            /// Shared instance with no image; disposing it has no effect.
            /// </summary>
            public static readonly ImageInfo Empty = new ImageInfo(null, false);

            public ImageInfo(System.Drawing.Image image, bool disposeImage)
            {
                Image = image; DisposeImage = disposeImage;
            }

            public void Dispose()
            {
                if (DisposeImage && Image != null)
                {
                    Image.Dispose();
                    Image = null;
                }
            }
        }

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false), SmartAssembly.Attributes.DoNotObfuscateType]
        private enum CompressionLevel : int
        {
            NoCompression = 0,
            BestSpeed = 1,
            BestCompression = 9,
            DefaultCompression = -1,
        }

        protected override object GetItemData()
        {
            if (Owner == null)
                return null;
            // A missing entry, or one that is not a DictionaryImage, gives null.
            DictionaryImage img = Owner.Dictionary[ItemName] as DictionaryImage;
            return img != null ? img.Image : null;
        }

        /// <summary>Gets or sets an <see cref="System.Drawing.Image"/>.</summary>
        public System.Drawing.Image Image
        {
            get
            {
                System.Drawing.Image image;
                bool disposeImage;
                // The ownership flag is dropped here, so each read of a buffer-backed link decodes
                // a fresh Image without telling the caller to dispose it.
                GetImage(out image, out disposeImage);
                return image;
            }
            set
            {
                // Null clears both the data and ItemName.
                if (value == null)
                {
                    Data = value;
                    return;
                }
                var doc = Document;
                if (doc == null || doc.CompatibilityOptions.KeepImages)
                    Data = value; // Store an image itself
                else
                    Data = SaveImageToMemory(value); // Store an image to memory buffer
            }
        }
    }
}
