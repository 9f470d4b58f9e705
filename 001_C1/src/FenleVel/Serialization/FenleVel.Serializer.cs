/*
 * Turns object graphs into XML and back by reflection, in two layouts: C1d writes one XML
 * document, while C1dx writes a zip package whose root part links members stored in other parts
 * (images, fonts, binary data, nested XML) through rId relationships. TypeInfo, cached per type,
 * sorts a type's fields and properties into attributes, inline elements and separate-part members
 * from their attributes. Writing runs Serialize, SerializeObject and MapType recursively; reading
 * runs Deserialize and the recursive DeserializeObject, which resolves each element's type,
 * creates it lazily and defers ReF_ references until DeserializeFixupReferences. Part lists, the
 * zip file and reference maps live on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using C1.Util.Licensing;
using Microsoft.Win32;

using C1.Zip;

namespace C1.FenleVel.Serialization
{
    #region Serializer

    /// <summary>
    /// Passes itself as the ITypeDescriptorContext to every ConvertToString and ConvertFromString
    /// call it makes, so a converter can cast the context to IC1SerializeContext and reach this
    /// serializer; the descriptor and service members return null or do nothing. Per-call state
    /// such as _parts, _zipFile and the reference dictionaries lives on the instance, so calls on
    /// one instance must not overlap.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Serializer : SerializerBase, IC1SerializeContext, ITypeDescriptorContext, IServiceProvider
    {
        #region Nested types

        /// <summary>
        /// StreamWriter over a part or output stream; CreateXmlWriter wraps every XmlTextWriter
        /// around one, which also lets XmlTextWriter.BaseStream return the underlying part stream
        /// for the lookup in SerializeElementInDifferentPart.
        /// </summary>
        private class Writer : StreamWriter
        {
            public Writer(Stream stream)
                : base(stream)
            {
            }

            /// <summary>
            /// Flushes buffered text, then calls the base Dispose with false instead of the
            /// incoming flag, so disposing the XmlTextWriter leaves the wrapped stream open; part
            /// streams are closed afterwards through Part.CloseStream and the package stream by its
            /// owner.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                this.Flush();
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Handles System.Drawing.Color; GetTypeConverter returns the shared s_ColorTypeConverter
        /// for that type before consulting TypeDescriptor, and both directions forward the context,
        /// which is this serializer, to the Utils color helpers.
        /// </summary>
        internal class ColorTypeConverter : TypeConverterBase
        {
            protected override object ObjFromString(ITypeDescriptorContext context, string str)
            {
                Utils.ColorFromString(str, out System.Drawing.Color color, context);
                return color;
            }

            protected override string StringFromObj(ITypeDescriptorContext context, object o)
            {
                return Utils.ColorToString((System.Drawing.Color)o, context);
            }
        }

        /// <summary>
        /// One deferred assignment recorded while reading: the member ObjProperty of Obj, or the
        /// list List, is to receive the object registered under ReferenceId. Links are collected
        /// because a ReF_ value may name an object whose element appears later in the document;
        /// DeserializeFixupReferences applies them after the whole tree is read, using either the
        /// first constructor's fields or List, never both.
        /// </summary>
        private class ReferenceLink
        {
            public long ReferenceId;
            public object Obj;
            public TypeInfoItem ObjProperty;
            public IList List;

            public ReferenceLink(long referenceId, object obj, TypeInfoItem objProperty)
            {
                this.ReferenceId = referenceId;
                this.Obj = obj;
                this.ObjProperty = objProperty;
            }

            public ReferenceLink(long referenceId, IList list)
            {
                this.ReferenceId = referenceId;
                this.List = list;
            }
        }

        /// <summary>
        /// Memoizes TypeInfo per Type for the lifetime of the serializer, so the reflection scan in
        /// the TypeInfo constructor runs at most once per type per instance; GetTypeInfo creates
        /// and stores an entry on first request and never returns null.
        /// </summary>
        private class TypeInfoCache
        {
            private Serializer _owner;
            private Dictionary<Type, TypeInfo> _items = new Dictionary<Type, TypeInfo>();

            public TypeInfoCache(Serializer owner)
            {
                _owner = owner;
            }

            public TypeInfo GetTypeInfo(Type type)
            {
                TypeInfo typeInfo;
                if (!_items.TryGetValue(type, out typeInfo))
                {
                    typeInfo = new TypeInfo(type, _owner);
                    _items.Add(type, typeInfo);
                }
                return typeInfo;
            }

            /// <summary>
            /// Used by SerializeObject for CheckSerializable members: an object without a usable
            /// string converter is written as an element only if its type declares a parameterless
            /// constructor of any visibility, among the other conditions there.
            /// </summary>
            public bool HasParameterlessConstructor(object o)
            {
                TypeInfo typeInfo = GetTypeInfo(o.GetType());
                return typeInfo != null && typeInfo.ConstructorInfo != null;
            }
        }

        /// <summary>
        /// Reflection summary of one type: the members to write as XML attributes, as child
        /// elements and as separate package parts, plus the construction and parent-reference hooks
        /// used when reading.
        /// </summary>
        private class TypeInfo
        {
            public TypeInfo(Type type, Serializer s)
            {
                // Any-visibility parameterless instance constructor; may be null, in which case
                // CreateInstance throws unless the string constructor below applies.
                _constructorInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { }, null);
                // When the serializer reports a key for this type, a constructor taking a single
                // string is also looked up, and CreateInstance passes it that key in preference to
                // the parameterless constructor.
                if (s.TryGetMagicKey(type, out _magicKey))
                    _magicConstructorInfo = type.GetConstructor(BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
                _defaultSerializationOff = false;
                // Class-level settings: C1ClassSerializationAttribute can turn off default member
                // visibility and mark the type's converters as ignored, and
                // C1OpenXmlSerializationAttribute supplies the part name that Serialize uses for
                // the root part of a C1dx package. If an attribute kind appears more than once,
                // the last one read wins.
                foreach (object attr in type.GetCustomAttributes(true))
                {
                    C1ClassSerializationAttribute classSerializationAttr = attr as C1ClassSerializationAttribute;
                    if (classSerializationAttr != null)
                    {
                        _defaultSerializationOff = classSerializationAttr.DefaultSerializationOff;
                        _ignoreTypeConverter = classSerializationAttr.IgnoreTypeConverter;

                    }
                    else
                    {
                        C1OpenXmlSerializationAttribute openxmlSerializationAttr = attr as C1OpenXmlSerializationAttribute;
                        if (openxmlSerializationAttr != null)
                        {
                            _partName = openxmlSerializationAttr.PartName;
                        }
                    }
                }
                List<TypeInfoItem> attributes = new List<TypeInfoItem>();
                List<TypeInfoItem> elements = new List<TypeInfoItem>();
                List<TypeInfoItem> differentParts = new List<TypeInfoItem>();

                // Fields are collected level by level from the type itself up to, but not
                // including, object; DeclaredOnly keeps each level to its own fields so none is
                // seen twice. parentReference is shared by ref across all levels and the property
                // pass, so a second C1ParentReference anywhere in the hierarchy throws.
                Type baseType = type;
                while (baseType != null && baseType != typeof(object))
                {
                    FieldInfo[] fields = baseType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly);
                    BuildFields(type, _defaultSerializationOff, Utils.IsTypeDerivedFromC1Type(baseType), fields, attributes, elements, differentParts, ref _parentReference);
                    baseType = baseType.BaseType;
                }

                // Same walk for properties. Of the three arrays, propertiesNonPublicR holds every
                // declared property, propertiesPublicRW the public ones and propertiesPublicR the
                // non-public ones; BuildProperties iterates the first and uses the second to
                // decide default visibility.
                baseType = type;
                while (baseType != null && baseType != typeof(object))
                {
                    PropertyInfo[] propertiesPublicRW = baseType.GetProperties(BindingFlags.Instance | BindingFlags.Public |
                        BindingFlags.DeclaredOnly);
                    PropertyInfo[] propertiesPublicR = baseType.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic |
                       BindingFlags.DeclaredOnly);
                    PropertyInfo[] propertiesNonPublicR = baseType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                       BindingFlags.DeclaredOnly);

                    BuildProperties(type, _defaultSerializationOff, Utils.IsTypeDerivedFromC1Type(baseType), propertiesNonPublicR, propertiesPublicRW, propertiesPublicR,
                        attributes, elements, differentParts, ref _parentReference);
                    baseType = baseType.BaseType;
                }

                // The lists become arrays here, fixing the order MapType writes in: fields before
                // properties and, within each, derived levels before base levels.
                _attributes = BuildArray(attributes);
                _elements = BuildArray(elements);
                _differentParts = BuildArray(differentParts);

                // Links ShouldSerializeXxx methods (no parameters, bool result) to members:
                // Substring(15) strips the 15-character prefix, so ShouldSerializeColor is matched
                // to the item named Color. The match uses the item's XML name, which an
                // XmlAttribute or XmlElement name can change, and runs after the arrays exist
                // because FindItemByName searches them.
                baseType = type;
                while (baseType != null && baseType != typeof(object))
                {
                    foreach (MethodInfo methodInfo in baseType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (methodInfo.Name.StartsWith("ShouldSerialize") && methodInfo.Name != "ShouldSerialize" &&
                            methodInfo.ReturnType == typeof(bool) && methodInfo.GetParameters().Length == 0)
                        {
                            TypeInfoItem ti = FindItemByName(methodInfo.Name.Substring(15));
                            if (ti != null)
                                ti.ShouldSerializeMethod = methodInfo;
                        }
                    }
                    baseType = baseType.BaseType;
                }
            }

            private TypeInfoItem[] BuildArray(List<TypeInfoItem> list)
            {
                if (list.Count == 0)
                    return new TypeInfoItem[0];
                else
                    return list.ToArray();
            }

            /// <summary>
            /// Fills item from the member's custom attributes and validates the combination.
            /// visible arrives with the caller's default; most serialization attributes force it
            /// true, XmlIgnore and C1ParentReference force it false. hasSerializationAttrs tells
            /// BuildProperties that a read-only property was explicitly marked and should be kept.
            /// Invalid combinations throw with the member and type names.
            /// </summary>
            private void BuildTypeInfoItem(Type type, MemberInfo member, TypeInfoItem item, object[] attrs, ref bool visible, ref MemberInfo parentReference,
                ref bool hasSerializationAttrs)
            {
                // Resets settings first because BuildFields and BuildProperties hand the same item
                // object to the next member whenever the previous one was not kept; without this,
                // a rejected member's layout could carry over to the next one.
                item.IsAttribute = false;
                item.Namespace = null;
                item.TypeSerialization = C1TypeSerializationEnum.Default;
                item.DefaultValue = null;
                item.IsReference = false;
                item.IsReferenceDest = false;
                item.IsItemsAreReferences = false;
                item.IsItemsAreReferencesDest = false;


                item.DefaultValue = null;
                item.IsAttribute = false;
                item.Namespace = null;
                item.Formats = C1DocumentFormatsEnum.Both;
                item.AutoPartName = false;
                item.PartName = null;
                item.AutoPartNamePath = null;
                item.Aliases = null;
                item.TypeConverter = null;
                item.IgnoreTypeConverter = false;


                hasSerializationAttrs = false;
                // Each recognised attribute sets its flags and continues; XmlIgnore hides the
                // member and stops reading further attributes, though settings from attributes
                // read before it stay on the item and the checks after the loop still run.
                foreach (object attr in attrs)
                {
                    XmlAttributeAttribute attributeAttr = attr as XmlAttributeAttribute;
                    if (attributeAttr != null)
                    {
                        // An XML attribute holds one string, so a collection or array member
                        // marked with XmlAttribute is rejected.
                        if (item.IsCollection || item.IsArray)
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.InadmissibleAttribute, attr.GetType().Name, member.Name, type.Name));
                        visible = true;
                        item.IsAttribute = true;
                        item.Namespace = attributeAttr.Namespace;
                        // A null or empty AttributeName keeps the member name; otherwise the XML
                        // name replaces Name, which is also the key that FindItemByName and
                        // ShouldSerialize matching use.
                        if (attributeAttr.AttributeName != null && attributeAttr.AttributeName.Length > 0)
                            item.Name = attributeAttr.AttributeName;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    XmlElementAttribute elementAttr = attr as XmlElementAttribute;
                    if (elementAttr != null)
                    {
                        visible = true;
                        item.IsAttribute = false;
                        item.Namespace = elementAttr.Namespace;
                        if (elementAttr.ElementName != null && elementAttr.ElementName.Length > 0)
                            item.Name = elementAttr.ElementName;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    if (attr is XmlIgnoreAttribute)
                    {
                        visible = false;
                        break;
                    }
                    DefaultValueAttribute dfvAttr = attr as DefaultValueAttribute;
                    // DefaultValue does not change visibility; IsSerializationNeeded skips writing
                    // when the current value equals it.
                    if (dfvAttr != null)
                    {
                        item.DefaultValue = dfvAttr.Value;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    // The member becomes visible, so FindItemByName still finds it when reading,
                    // but IsSerializationNeeded returns false for it, so it is never written.
                    if (attr is C1SerializeIgnoreAttribute)
                    {
                        visible = true;
                        item.SerializeIgnore = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    C1TypeSerializationAttribute typeSerialization = attr as C1TypeSerializationAttribute;
                    if (typeSerialization != null)
                    {
                        visible = true;
                        item.TypeSerialization = typeSerialization.Type;
                        hasSerializationAttrs = true;
                        continue;
                    }

                    C1CollectionSerializationAttribute collectionSerialization = attr as C1CollectionSerializationAttribute;
                    C1OpenXmlSerializationAttribute openXmlSerializationAttribute;
                    TypeConverterAttribute typeConverterAttribute;
                    // Only collections accept this attribute, and items can be written as ReF_
                    // references or as reference targets, not both. Types[i] is registered under
                    // Aliases[i] for each index of Aliases, so for Types {A, B} and Aliases {a, b}
                    // items of type A are written as elements named a, and reading an a element
                    // inside this member creates an A.
                    if (collectionSerialization != null)
                    {
                        if (!item.IsCollection)
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.InadmissibleAttribute, attr.GetType().Name, member.Name, type.Name));
                        item.IsItemsAreReferences = collectionSerialization.ItemsAreReferences;
                        item.IsItemsAreReferencesDest = collectionSerialization.ItemsAreReferencesDest;
                        if (item.IsItemsAreReferences && item.IsItemsAreReferencesDest)
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.InadmissibleAttribute, attr.GetType().Name, member.Name, type.Name));

                        if (collectionSerialization.Aliases != null && collectionSerialization.Aliases.Length > 0)
                        {
                            item.Aliases = new Aliases();
                            for (int i = 0; i < collectionSerialization.Aliases.Length; i++)
                            {
                                item.Aliases.RegisterTypeAlias(collectionSerialization.Types[i], collectionSerialization.Aliases[i], 0);
                            }
                        }
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    if (attr is C1IgnoreTypeConverterAttribute)
                    {
                        item.IgnoreTypeConverter = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    // The member that receives the owning object on read is hidden from output and
                    // remembered once per type; TypeInfo.SetParent assigns it later.
                    if (attr is C1ParentReferenceAttribute)
                    {
                        if (parentReference != null)
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ParentReference, type.Name));
                        parentReference = member;
                        visible = false;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    // C1Reference writes the value as ReF_n text pointing at an object written
                    // elsewhere; C1ReferenceDest marks where the object itself is written,
                    // carrying a ref=n attribute. The checks after the loop forbid both on one
                    // member.
                    if (attr is C1ReferenceAttribute)
                    {
                        item.IsReference = true;
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    if (attr is C1ReferenceDestAttribute)
                    {
                        item.IsReferenceDest = true;
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    // CheckSerializable makes SerializeObject leave out a value it could not read
                    // back: its converter must also convert from string, or its type must have a
                    // parameterless constructor.
                    if (attr is C1CheckSerializableAttribute)
                    {
                        item.CheckSerializable = true;
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    if (attr is C1IgnoreDeserializeErrorAttribute)
                    {
                        item.IgnoreDeserializeError = true;
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    openXmlSerializationAttribute = attr as C1OpenXmlSerializationAttribute;
                    if (openXmlSerializationAttribute != null)
                    {
                        item.PartName = openXmlSerializationAttribute.PartName;
                        item.AutoPartName = openXmlSerializationAttribute.AutoPartName;
                        item.AutoPartNamePath = openXmlSerializationAttribute.AutoPartNamePath;
                        visible = true;
                        hasSerializationAttrs = true;
                        continue;
                    }

                    // Format restrictions leave visibility alone; IsSerializable filters by the
                    // current document format at write time.
                    if (attr is C1C1dOnlySerializableAttribute)
                    {
                        item.Formats = C1DocumentFormatsEnum.C1d;
                        hasSerializationAttrs = true;
                        continue;
                    }
                    if (attr is C1OpenXmlOnlySerializableAttribute)
                    {
                        item.Formats = C1DocumentFormatsEnum.OpenXml;
                        hasSerializationAttrs = true;
                        continue;
                    }

                    // The converter type is resolved by name and instantiated; any failure, or a
                    // converter that IsValidTypeConverter rejects, leaves TypeConverter null so
                    // GetTypeConverter falls back to the type's own converter.
                    typeConverterAttribute = attr as TypeConverterAttribute;
                    if (typeConverterAttribute != null)
                    {
                        try
                        {
                            TypeConverter converter = (TypeConverter)Activator.CreateInstance(Type.GetType(typeConverterAttribute.ConverterTypeName));
                            if (IsValidTypeConverter(converter))
                                item.TypeConverter = converter;
                        }
                        catch
                        {
                            item.TypeConverter = null;
                        }
                        continue;
                    }
                }

                // Consistency rules: an attribute cannot carry a type name, a member cannot be
                // both reference and reference target, a reference target needs an element for its
                // ref attribute, arrays cannot hold references, value types cannot take part in
                // references since they have no identity, and an attribute cannot be moved to a
                // separate part.
                if (item.IsAttribute && item.TypeSerialization != C1TypeSerializationEnum.Default)
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.TypeNameForAttribute, member.Name, type.Name));

                if (item.IsReference && item.IsReferenceDest)
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ReferenceAttributes, member.Name, type.Name));

                if (item.IsReferenceDest && item.IsAttribute)
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ReferenceDest, member.Name, type.Name));

                if (item.IsReference && item.IsArray)
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ReferenceInArray, member.Name, type.Name));

                if (item.ItemType.IsValueType && (item.IsReference || item.IsReferenceDest))
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ReferenceValueType, member.Name, type.Name));

                if (item.IsAttribute && !string.IsNullOrEmpty(item.PartName))
                    throw new Exception(string.Format(Localization.Strings.Serializer.Errors.AttributeCantBeSerializedInDifferentPart, member.Name, type.Name));
            }

            /// <summary>
            /// Adds each kept field to one of three lists: attributes, inline elements (no PartName
            /// and no AutoPartNamePath), or members stored in separate parts. A field is visible by
            /// default when it is public, its declaring level is not derived from a C1 type and the
            /// class has not turned default serialization off; attributes can override that.
            /// </summary>
            private void BuildFields(Type type, bool defaultSerializationOff, bool typeDerivedFromC1Type, FieldInfo[] fields, List<TypeInfoItem> attributes, List<TypeInfoItem> elements, List<TypeInfoItem> differentParts,
                ref MemberInfo parentReference)
            {
                TypeInfoItem item = null;
                foreach (FieldInfo fieldInfo in fields)
                {
                    // A new item is allocated only after the previous one was kept; a rejected
                    // field's item is reused for the next field.
                    if (item == null)
                        item = new TypeInfoItem();

                    bool hasSerializationAttrs = false;
                    // Example: a public field declared on a plain user class is visible unless
                    // XmlIgnore is present; the same field on a level that
                    // Utils.IsTypeDerivedFromC1Type accepts needs an explicit attribute such as
                    // XmlElement.
                    bool visible = !typeDerivedFromC1Type && fieldInfo.IsPublic && !defaultSerializationOff;

                    item.FieldInfo = fieldInfo;
                    // GetInterface looks up the name ICollection, which matches the non-generic
                    // System.Collections.ICollection; List<T> and arrays implement it, while a
                    // type implementing only the generic ICollection<T> does not count as a
                    // collection.
                    item.IsCollection = fieldInfo.FieldType.GetInterface("ICollection") != null;
                    item.IsArray = fieldInfo.FieldType.IsArray;
                    item.Name = fieldInfo.Name;

                    BuildTypeInfoItem(type, fieldInfo, item, fieldInfo.GetCustomAttributes(true), ref visible, ref parentReference, ref hasSerializationAttrs);
                    if (visible)
                    {
                        if (item.IsAttribute)
                            attributes.Add(item);
                        else if (string.IsNullOrEmpty(item.PartName) && string.IsNullOrEmpty(item.AutoPartNamePath))
                            elements.Add(item);
                        else
                            differentParts.Add(item);

                        item = null;
                    }
                }
            }

            /// <summary>
            /// Like BuildFields but for readable properties. Default visibility needs the property
            /// in the public list, default serialization on, and a declaring level not derived from
            /// a C1 type. A visible property is kept only if it has a setter or carries a
            /// serialization attribute; a marked read-only property is filled in place on read by
            /// ResolveObjectType.
            /// </summary>
            private void BuildProperties(Type type, bool defaultSerializationOff, bool typeDerivedFromC1Type, PropertyInfo[] properties, PropertyInfo[] publicProperties, PropertyInfo[] nonPublicProperties, List<TypeInfoItem> attributes, List<TypeInfoItem> elements, List<TypeInfoItem> differentParts,
                ref MemberInfo parentReference)
            {
                TypeInfoItem item = null;
                foreach (PropertyInfo propertyInfo in properties)
                {
                    if (propertyInfo.CanRead)
                    {
                        if (item == null)
                            item = new TypeInfoItem();

                        bool hasSerializationAttrs = false;
                        bool visible = false;
                        if (!defaultSerializationOff)
                            foreach (PropertyInfo pi in publicProperties)
                                if (propertyInfo == pi)
                                {
                                    visible = true;
                                    break;
                                }
                        visible = visible && !typeDerivedFromC1Type;

                        item.PropertyInfo = propertyInfo;
                        item.IsCollection = propertyInfo.PropertyType.GetInterface("ICollection") != null;
                        item.IsArray = propertyInfo.PropertyType.IsArray;
                        item.Name = propertyInfo.Name;

                        object[] attrs = propertyInfo.GetCustomAttributes(true);

                        BuildTypeInfoItem(type, propertyInfo, item, attrs, ref visible, ref parentReference, ref hasSerializationAttrs);

                        // Example: a public get-only property with no attributes is dropped, while
                        // the same property marked with C1CollectionSerialization is kept and its
                        // existing instance is read back into.
                        if (visible && (propertyInfo.CanWrite || hasSerializationAttrs))
                        {
                            if (item.IsAttribute)
                                attributes.Add(item);
                            else if (string.IsNullOrEmpty(item.PartName) && string.IsNullOrEmpty(item.AutoPartNamePath))
                                elements.Add(item);
                            else
                                differentParts.Add(item);

                            item = null;
                        }
                    }
                }
            }

            /// <summary>
            /// Lookup by XML name in the order attributes, elements, separate parts; the first
            /// match wins. Used when reading attributes and child elements and for ShouldSerialize
            /// matching; a null result means an unknown name, which DeserializeObject skips or
            /// rejects.
            /// </summary>
            public TypeInfoItem FindItemByName(string name)
            {
                foreach (TypeInfoItem item in _attributes)
                    if (item.Name == name)
                        return item;
                foreach (TypeInfoItem item in _elements)
                    if (item.Name == name)
                        return item;
                foreach (TypeInfoItem item in _differentParts)
                    if (item.Name == name)
                        return item;
                return null;
            }

            /// <summary>
            /// Prefers the string constructor when a non-empty key and such a constructor both
            /// exist; otherwise calls the parameterless constructor and throws when the type has
            /// none.
            /// </summary>
            public object CreateInstance()
            {
                if (!String.IsNullOrEmpty(_magicKey) && _magicConstructorInfo != null)
                    return _magicConstructorInfo.Invoke(new object[] { _magicKey });
                if (_constructorInfo == null)
                    throw new Exception(Localization.Strings.Serializer.Errors.Constructor);
                return _constructorInfo.Invoke(null);
            }

            /// <summary>
            /// Assigns parent to the C1ParentReference member only when parent fits that member's
            /// type; a mismatching parent, or a type without such a member, leaves obj unchanged
            /// without error.
            /// </summary>
            public void SetParent(object obj, object parent)
            {
                if (_parentReference == null)
                    return;
                FieldInfo fi = _parentReference as FieldInfo;
                if (fi != null)
                {
                    if (fi.FieldType.IsInstanceOfType(parent))
                        fi.SetValue(obj, parent);
                }
                else
                {
                    PropertyInfo pi = _parentReference as PropertyInfo;
                    if (pi != null && pi.PropertyType.IsInstanceOfType(parent))
                        pi.SetValue(obj, parent, null);
                }
            }

            public TypeInfoItem[] Attributes
            {
                get { return _attributes; }
            }

            public TypeInfoItem[] Elements
            {
                get { return _elements; }
            }

            public TypeInfoItem[] DifferentParts
            {
                get { return _differentParts; }
            }

            public bool IgnoreTypeConverter
            {
                get { return _ignoreTypeConverter; }
            }

            public ConstructorInfo ConstructorInfo
            {
                get { return _constructorInfo; }
            }

            public string PartName
            {
                get { return _partName; }
            }

            private TypeInfoItem[] _attributes;
            private TypeInfoItem[] _elements;
            private TypeInfoItem[] _differentParts;
            private ConstructorInfo _constructorInfo;
            private ConstructorInfo _magicConstructorInfo;
            private MemberInfo _parentReference;
            private bool _defaultSerializationOff;
            private bool _ignoreTypeConverter;
            private string _partName;
            private String _magicKey;
        }

        /// <summary>
        /// Settings for one member, built by TypeInfo from attributes. SerializeObject also creates
        /// synthetic items with neither FieldInfo nor PropertyInfo for the root object and for
        /// collection items; those carry only names, type-name mode and reference flags.
        /// </summary>
        private class TypeInfoItem
        {
            public TypeConverter TypeConverter;
            public bool IsCollection;
            public bool IsArray;
            public bool IsAttribute;
            public bool IsReference;
            public bool IsReferenceDest;
            public bool IsItemsAreReferences;
            public bool IsItemsAreReferencesDest;
            public bool CheckSerializable;
            public bool IgnoreDeserializeError;
            public bool IgnoreTypeConverter;
            public string Namespace;
            public string Name;
            public C1TypeSerializationEnum TypeSerialization;
            public object DefaultValue;
            public PropertyInfo PropertyInfo;
            public FieldInfo FieldInfo;
            public MethodInfo ShouldSerializeMethod;
            public C1DocumentFormatsEnum Formats;
            public string PartName;
            public bool AutoPartName;
            public string AutoPartNamePath;
            public Aliases Aliases;
            public bool SerializeIgnore;

            /// <summary>
            /// Decides in this order: SerializeIgnore never writes; a ShouldSerialize method, when
            /// present, decides alone; indexed properties are skipped; then the value is skipped if
            /// both it and DefaultValue are null, if it equals DefaultValue, or if it is an empty
            /// collection. Example: an int with DefaultValue(0) and value 0 is skipped; a null
            /// value whose DefaultValue is non-null is written, and comes out as the null marker.
            /// </summary>
            public bool IsSerializationNeeded(object obj, out object propValue)
            {
                propValue = null;
                if (SerializeIgnore)
                    return false;
                if (ShouldSerializeMethod != null)
                {
                    if (!(bool)ShouldSerializeMethod.Invoke(obj, null))
                        return false;
                    propValue = GetValue(obj);
                    return true;
                }
                if (PropertyInfo != null && PropertyInfo.GetIndexParameters().Length > 0)
                    return false;
                propValue = GetValue(obj);
                if (DefaultValue == null && propValue == null)
                    return false;
                if (propValue != null && DefaultValue != null && propValue.Equals(DefaultValue))
                    return false;
                // Empty collections are not written; on read such a member then keeps whatever
                // value the new object's constructor gave it.
                ICollection col = propValue as ICollection;
                if (col != null && col.Count == 0)
                    return false;
                return true;
            }

            /// <summary>
            /// Requires FieldInfo or PropertyInfo to be set; the field wins when both could apply.
            /// </summary>
            public object GetValue(object obj)
            {
                if (FieldInfo != null)
                    return FieldInfo.GetValue(obj);
                else
                    return PropertyInfo.GetValue(obj, null);
            }

            public void SetValue(object obj, object propValue)
            {
                if (FieldInfo != null)
                    FieldInfo.SetValue(obj, propValue);
                else
                    PropertyInfo.SetValue(obj, propValue, null);
            }

            /// <summary>
            /// Maps member restrictions to the document format: C1d-only members are written for
            /// C1d, OpenXml-only members for C1dx, and Both members for any format.
            /// </summary>
            public bool IsSerializable(C1DocumentFormatEnum format)
            {
                if (Formats == C1DocumentFormatsEnum.Both)
                    return true;
                if (Formats == C1DocumentFormatsEnum.C1d && format == C1DocumentFormatEnum.C1d)
                    return true;
                if (Formats == C1DocumentFormatsEnum.OpenXml && format == C1DocumentFormatEnum.C1dx)
                    return true;
                return false;
            }

            /// <summary>
            /// Fields count as writable, properties only with a setter. A non-writable member is
            /// filled in place during reading instead of being assigned.
            /// </summary>
            public bool CanWrite
            {
                get
                {
                    return FieldInfo != null || PropertyInfo.CanWrite;
                }
            }

            public Type ItemType
            {
                get
                {
                    if (FieldInfo != null)
                        return FieldInfo.FieldType;
                    else
                        return PropertyInfo.PropertyType;
                }
            }

            /// <summary>
            /// The CLR member name, unlike Name, which an XmlAttribute or XmlElement name may have
            /// replaced.
            /// </summary>
            public string RealName
            {
                get
                {
                    if (FieldInfo != null)
                        return FieldInfo.Name;
                    else
                        return PropertyInfo.Name;
                }
            }
        }

        /// <summary>
        /// One entry of a C1dx package. The writing constructor opens an entry writer in the
        /// serializer's zip file and records the runtime type that the relationships part will
        /// name; the reading constructor keeps the existing entry. Names use forward slashes so
        /// Parts lookups match either separator.
        /// </summary>
        private class Part : IDisposable
        {
            private string _name;
            private Type _type;
            private Stream _stream;
            private C1ZipEntry _zipEntry;
            private List<Relationship> _relationships;

            public Part(Serializer serializer, string name, Type type)
            {
                _stream = serializer._zipFile.Entries.OpenWriter(name, false);
                _name = name.Replace('\\', '/');
                _type = type;
            }

            public Part(string name, C1ZipEntry zipEntry)
            {
                _name = name.Replace('\\', '/');
                _zipEntry = zipEntry;
            }

            ~Part()
            {
                Dispose();
            }

            /// <summary>
            /// Sets _stream to null in finally, so a second call, including one from Dispose or the
            /// finalizer, does nothing even if Close threw.
            /// </summary>
            public void CloseStream()
            {
                if (_stream != null)
                {
                    try
                    {
                        _stream.Close();
                    }
                    finally
                    {
                        _stream = null;
                    }
                }
            }

            public void Dispose()
            {
                CloseStream();
            }

            /// <summary>
            /// Relationship ids are local to this part and count up from the largest existing id:
            /// the first is 1, and with ids 1 and 2 present the next is 3. The id appears as rId3
            /// in the parent's XML and in its .rels entry.
            /// </summary>
            public Relationship AddRelationship(Part part)
            {
                if (_relationships == null)
                    _relationships = new List<Relationship>();
                int newID = 0;

                foreach (Relationship r in _relationships)
                {
                    newID = Math.Max(newID, r.Id);
                }

                Relationship newRelationship = new Relationship(newID + 1, part);
                _relationships.Add(newRelationship);
                return newRelationship;
            }

            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Folder of the part name, passed as the root path when this part's relationships are
            /// written.
            /// </summary>
            public string Path
            {
                get { return System.IO.Path.GetDirectoryName(_name); }
            }

            public Type Type
            {
                get { return _type; }
            }

            public Stream Stream
            {
                get { return _stream; }
            }

            public C1ZipEntry ZipEntry
            {
                get { return _zipEntry; }
            }

            public List<Relationship> Relationships
            {
                get { return _relationships; }
                set { _relationships = value; }
            }

            public bool HasRelationships
            {
                get { return _relationships != null && _relationships.Count > 0; }
            }

            void IDisposable.Dispose()
            {
                Dispose();
            }
        }

        /// <summary>
        /// Index of package parts by case-insensitive name and by open write stream. Adding a part
        /// with an existing name replaces the earlier entry; parts opened for reading have no
        /// stream and are found only by name. Enumeration walks the name table, so its order is not
        /// the order of addition.
        /// </summary>
        private class Parts : IEnumerable
        {
            private Hashtable _partByStream = new Hashtable();
            private Hashtable _partByName = new Hashtable();

            /// <summary>
            /// Finds the part whose stream a writer is currently filling;
            /// SerializeElementInDifferentPart uses it to learn which part should own a new
            /// relationship.
            /// </summary>
            public Part FindByStream(Stream stream)
            {
                return (Part)_partByStream[stream];
            }

            public Part FindByName(string name)
            {
                // Backslashes become slashes and case is folded, so images\Image1.PNG and
                // images/image1.png find the same part.
                name = name.Replace('\\', '/').ToLower();
                return (Part)_partByName[name];
            }

            public void Add(Part part)
            {
                if (part == null)
                    return;
                _partByName[(part.Name ?? "").ToLower()] = part;
                if (part.Stream != null)
                    _partByStream[part.Stream] = part;
            }

            public IEnumerator GetEnumerator()
            {
                return _partByName.Values.GetEnumerator();
            }
        }

        /// <summary>
        /// A numbered link from a part to a child part; the id is unique only within its owning
        /// part.
        /// </summary>
        private class Relationship
        {
            public int Id;
            public Part Part;

            public Relationship(int id, Part part)
            {
                Id = id;
                Part = part;
            }
        }

        /// <summary>
        /// Raw bytes that PartSerializer writes as a binary part in C1dx; the subclasses only
        /// select a different part name, extension and object type on read.
        /// </summary>
        internal class ByteData
        {
            public byte[] Data;

            public ByteData(byte[] data)
            {
                Data = data;
            }
        }

        internal class MetafileData : ByteData
        {
            public MetafileData(byte[] data)
                : base(data)
            {
            }
        }

        internal class EmbeddedFontData : ByteData
        {
            public EmbeddedFontData(byte[] data)
                : base(data)
            {
            }
        }

        /// <summary>
        /// Strategy per value kind for members stored in separate parts. The instances are shared
        /// and hold no state; everything comes from the serializer argument. Serialize creates and
        /// fills a new part and returns it; Deserialize reads a child part and assigns the member
        /// on parentObject.
        /// </summary>
        private abstract class PartSerializer
        {
            private static ImagePartSerializer s_ImagePartSerializer = new ImagePartSerializer();
            private static CommonPartSerializer s_CommonPartSerializer = new CommonPartSerializer();
            private static IconPartSerializer s_IconPartSerializer = new IconPartSerializer();
            private static MetafilePartSerializer s_MetafilePartSerializer = new MetafilePartSerializer();
            private static EmbeddedFontPartSerializer s_EmbeddedFontPartSerializer = new EmbeddedFontPartSerializer();
            private static DocumentDataPartSerializer s_DocumentDataPartSerializer = new DocumentDataPartSerializer();
            private static ByteDataPartSerializer s_ByteDataPartSerializer = new ByteDataPartSerializer();

            public abstract Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem);
            public abstract void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem);

            /// <summary>
            /// Chooses by runtime value when writing. The order matters: MetafileData and
            /// EmbeddedFontData derive from ByteData, so they are tested before it, and an
            /// EmbeddedFontData gets the font serializer rather than the plain byte one. Anything
            /// unmatched goes to CommonPartSerializer as nested XML.
            /// </summary>
            public static PartSerializer GetSerializer(object value)
            {
                if (value is System.Drawing.Image)
                    return s_ImagePartSerializer;
                if (value is System.Drawing.Icon)
                    return s_IconPartSerializer;
                if (value is MetafileData)
                    return s_MetafilePartSerializer;
                if (value is EmbeddedFontData)
                    return s_EmbeddedFontPartSerializer;
                if (value is DocumentData)
                    return s_DocumentDataPartSerializer;
                if (value is ByteData)
                    return s_ByteDataPartSerializer;
                return s_CommonPartSerializer;
            }

            /// <summary>
            /// Same choice made from the member's declared type, because when reading the value
            /// does not exist yet.
            /// </summary>
            public static PartSerializer GetSerializer(TypeInfoItem typeInfoItem)
            {
                if (typeof(System.Drawing.Image).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_ImagePartSerializer;
                if (typeof(System.Drawing.Icon).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_IconPartSerializer;
                if (typeof(MetafileData).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_MetafilePartSerializer;
                if (typeof(EmbeddedFontData).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_EmbeddedFontPartSerializer;
                if (typeof(DocumentData).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_DocumentDataPartSerializer;
                if (typeof(ByteData).IsAssignableFrom(typeInfoItem.ItemType))
                    return s_ByteDataPartSerializer;
                return s_CommonPartSerializer;
            }

            /// <summary>
            /// Chooses the package name for a child part. With AutoPartName the folder is
            /// AutoPartNamePath, package-absolute when it starts with a slash and otherwise
            /// relative to the parent part's folder, and the file name is prefix, counter and
            /// extension, the counter starting at 1 and rising until no registered part has that
            /// name. Without it, PartName is used, absolute or relative in the same way.
            /// </summary>
            protected static string BuildPartName(Serializer serializer, Part parentPart, TypeInfoItem typeInfoItem, string autoPartNamePrefix, string autoPartNameExtension)
            {
                if (typeInfoItem.AutoPartName)
                {
                    string autoPartNamePath;
                    if (typeInfoItem.AutoPartNamePath.StartsWith("/") || typeInfoItem.AutoPartNamePath.StartsWith("\\"))
                    {
                        autoPartNamePath = Utils.RemoveLeadingSlash(typeInfoItem.AutoPartNamePath);
                    }
                    else
                    {
                        autoPartNamePath = Utils.RemoveLeadingSlash(System.IO.Path.GetDirectoryName(parentPart.Name) + "/" + typeInfoItem.AutoPartNamePath);
                    }
                    int index = 1;
                    string partName;
                    do
                    {
                        // Example: prefix image, extension png; if image1.png and image2.png
                        // already exist in that folder, the loop returns image3.png. The check
                        // uses the case-insensitive Parts lookup.
                        partName = string.Format("{0}/{1}{2}.{3}", autoPartNamePath, autoPartNamePrefix, index, autoPartNameExtension);
                        index++;
                    } while (serializer._parts.FindByName(partName) != null);
                    return partName;
                }
                if (typeInfoItem.PartName.StartsWith("/") || typeInfoItem.PartName.StartsWith("\\"))
                {
                    return Utils.RemoveLeadingSlash(typeInfoItem.PartName);
                }
                return Utils.RemoveLeadingSlash(System.IO.Path.GetDirectoryName(parentPart.Name) + "/" + typeInfoItem.PartName);
            }
        }


        /// <summary>
        /// Writes ByteData.Data unchanged into its own part, auto-named data1.bin and upward;
        /// subclasses change only the name and the object type created on read.
        /// </summary>
        private class ByteDataPartSerializer : PartSerializer
        {

            protected virtual string AutoPartNamePrefix { get { return "data"; } }
            protected virtual string AutoPartNameExtension { get { return "bin"; } }

            protected virtual ByteData CreateObj(byte[] data)
            {
                return new ByteData(data);
            }


            public override Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem)
            {
                ByteData byteData = o as ByteData;
                string partName = BuildPartName(serializer, parentPart, typeInfoItem, AutoPartNamePrefix, AutoPartNameExtension);

                Part part = new Part(serializer, partName, o.GetType());
                serializer._parts.Add(part);
                part.Stream.Write(byteData.Data, 0, byteData.Data.Length);
                part.CloseStream();
                return part;
            }

            public override void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem)
            {
                try
                {
                    using (Stream stream = childPart.ZipEntry.OpenReader())
                    {
                        // Buffer sized from the entry's uncompressed size; Read may return fewer
                        // bytes than asked, so the loop continues until the buffer is full or the
                        // stream ends, and any unfilled tail stays zero.
                        byte[] data = new byte[childPart.ZipEntry.SizeUncompressed];
                        int total = 0, count;
                        while (total < data.Length && (count = stream.Read(data, total, data.Length - total)) > 0)
                            total += count;
                        childTypeInfoItem.SetValue(parentObject, CreateObj(data));
                    }
                }
                catch
                {
                    // Read failures propagate unless the member is marked to ignore
                    // deserialization errors, in which case it keeps its current value.
                    if (!childTypeInfoItem.IgnoreDeserializeError)
                        throw;
                }
            }
        }

        private class MetafilePartSerializer : ByteDataPartSerializer
        {
            protected override string AutoPartNamePrefix { get { return "image"; } }
            protected override string AutoPartNameExtension { get { return "emf"; } }
            protected override ByteData CreateObj(byte[] data)
            {
                return new MetafileData(data);
            }
        }

        private class EmbeddedFontPartSerializer : ByteDataPartSerializer
        {

            protected override string AutoPartNamePrefix { get { return "font"; } }
            protected override string AutoPartNameExtension { get { return "ttf"; } }
            protected override ByteData CreateObj(byte[] data)
            {
                return new EmbeddedFontData(data);
            }
        }


        /// <summary>
        /// Stores an embedded document under a document-prefixed name with the document's own
        /// extension, copying either the in-memory Data or, when Data is null, the contents of
        /// FileName.
        /// </summary>
        private class DocumentDataPartSerializer : PartSerializer
        {

            public override Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem)
            {
                DocumentData documentData = o as DocumentData;

                string partName = BuildPartName(serializer, parentPart, typeInfoItem, "document", documentData.Ext);

                Part part = new Part(serializer, partName, o.GetType());
                serializer._parts.Add(part);
                if (documentData.Data != null)
                {
                    part.Stream.Write(documentData.Data, 0, documentData.Data.Length);
                }
                else
                {
                    using (FileStream fileStream = new FileStream(documentData.FileName, FileMode.Open, FileAccess.Read))
                        Utils.CopyStream(fileStream, part.Stream);
                }
                part.CloseStream();
                return part;
            }

            /// <summary>
            /// Reads an embedded document. A .c1dx part outside a /reports/ folder is first
            /// converted to the C1db format through a temporary file; if that conversion fails, the
            /// original bytes are used instead. The resulting stream is handed to a new
            /// DocumentData and closed in finally, after which the temporary file is deleted.
            /// </summary>
            public override void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem)
            {
                Stream stream = null;
                string tmpFile = null;
                try
                {
                    stream = childPart.ZipEntry.OpenReader();
                    // The extension is compared lowercased, so .C1DX also triggers conversion,
                    // while the folder test is case-sensitive.
                    if (System.IO.Path.GetExtension(childPart.Name).ToLower() == ".c1dx" && !childPart.Name.Contains("/reports/"))
                    {
                        // if document part has C1DX type then convert to C1DB report
                        TelviLor document = null;
                        FileStream fs = null;
                        try
                        {
                            tmpFile = System.IO.Path.GetTempFileName();
                            // The package is copied into a seekable temporary file and rewound
                            // before being opened as a C1dx document.
                            fs = new FileStream(tmpFile, FileMode.Create, FileAccess.ReadWrite);
                            Utils.CopyStream(stream, fs);
                            fs.Seek(0, SeekOrigin.Begin);
                            document = TelviLor.FromStream(
                                fs,
                                C1DocumentFormatEnum.C1dx,
                                "c1v01xKnEi8asw4ZZxo/Ei8Sbw540wovDtMKYxJ0="
                                );
                            // Truncates the same temporary file and saves the converted document
                            // into it, then rewinds and swaps it in for the zip stream, so
                            // DocumentData reads the C1db bytes from position 0.
                            fs.SetLength(0);
                            document.Save(fs, C1.FenleVel.C1DocumentFormatEnum.C1db);
                            fs.Seek(0, SeekOrigin.Begin);
                            stream.Close();
                            stream = fs;
                        }
                        catch
                        {
                            // just in case = if we were unable to transform the stream into the C1DB format
                            // then let us save it "as is" at least
                            if (fs != null)
                                fs.Close();
                            // Fallback: the partly used streams are dropped and the entry
                            // reopened, so the stored document is kept unconverted.
                            stream.Close();
                            stream = childPart.ZipEntry.OpenReader();
                        }
                        finally
                        {
                            if (document != null)
                                document.Dispose();
                        }
                    }
                    childTypeInfoItem.SetValue(parentObject, new DocumentData(stream));
                }
                finally
                {
                    if (stream != null) stream.Close();
                    if (!string.IsNullOrEmpty(tmpFile))
                    {
                        try
                        {
                            System.IO.File.Delete(tmpFile);
                        }
                        catch
                        {
                            // just in case - if couldn't delete, so be it
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes an image in its own encoding when RawFormat is recognised, otherwise as PNG.
        /// MemoryBmp maps to the bmp extension and Wmf to emf; an unrecognised format is re-encoded
        /// as PNG. If saving in the raw format yields no stream, the image is saved as PNG and the
        /// extension switches to png.
        /// </summary>
        private class ImagePartSerializer : PartSerializer
        {
            public override Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem)
            {
                System.Drawing.Image img = o as System.Drawing.Image;
                string extension = null;
                if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Bmp.Guid)
                    extension = "bmp";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Emf.Guid)
                    extension = "emf";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Exif.Guid)
                    extension = "exif";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Gif.Guid)
                    extension = "gif";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Icon.Guid)
                    extension = "icon";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    extension = "jpeg";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.MemoryBmp.Guid)
                    extension = "bmp";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Png.Guid)
                    extension = "png";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Tiff.Guid)
                    extension = "tiff";
                else if (img.RawFormat.Guid == System.Drawing.Imaging.ImageFormat.Wmf.Guid)
                    extension = "emf";

                MemoryStream msImage = null;

                try
                {
                    if (extension == null)
                    {
                        msImage = C1.FenleVel.GraphicsUtils.SaveImageToStream(img, System.Drawing.Imaging.ImageFormat.Png);
                        extension = "png";
                    }
                    else
                    {
                        msImage = C1.FenleVel.GraphicsUtils.SaveImageToStream(img, img.RawFormat);
                        if (msImage == null)
                        {
                            msImage = C1.FenleVel.GraphicsUtils.SaveImageToStream(img, System.Drawing.Imaging.ImageFormat.Png, false);
                            extension = "png";
                        }
                    }

                    string partName = BuildPartName(serializer, parentPart, typeInfoItem, "image", extension);

                    Part part = new Part(serializer, partName, o.GetType());
                    serializer._parts.Add(part);

                    // ToArray copies the whole memory stream regardless of its position before the
                    // bytes go into the part.
                    byte[] data = msImage.ToArray();
                    part.Stream.Write(data, 0, data.Length);
                    part.CloseStream();
                    return part;
                }
                finally
                {
                    if (msImage != null)
                        msImage.Close();
                }
            }

            public override void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem)
            {
                try
                {
                    // The entry is decompressed by Utils.Decompress and decoded by
                    // Image.FromStream from that stream; the image is then assigned to the member.
                    System.Drawing.Image img = System.Drawing.Image.FromStream(Utils.Decompress(childPart.ZipEntry));
                    childTypeInfoItem.SetValue(parentObject, img);
                }
                catch
                {
                    if (!childTypeInfoItem.IgnoreDeserializeError)
                        throw;
                }
            }
        }

        /// <summary>
        /// Icons are written with Icon.Save as icon1.ico and upward and read back through the Icon
        /// stream constructor.
        /// </summary>
        private class IconPartSerializer : PartSerializer
        {

            public override Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem)
            {
                System.Drawing.Icon icon = o as System.Drawing.Icon;
                string partName = BuildPartName(serializer, parentPart, typeInfoItem, "icon", "ico");

                Part part = new Part(serializer, partName, o.GetType());
                serializer._parts.Add(part);
                icon.Save(part.Stream);
                part.CloseStream();
                return part;
            }

            public override void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem)
            {
                try
                {
                    System.Drawing.Icon icon = new System.Drawing.Icon(Utils.Decompress(childPart.ZipEntry));
                    childTypeInfoItem.SetValue(parentObject, icon);
                }
                catch
                {
                    if (!childTypeInfoItem.IgnoreDeserializeError)
                        throw;
                }
            }
        }

        /// <summary>
        /// Any other object goes into its own XML part, named after its runtime type with the xml
        /// extension, written with its own XmlTextWriter with the member's XML name as the part's
        /// root element. Reading parses that part with a nested reader that shares this
        /// serializer's parts, aliases and reference maps.
        /// </summary>
        private class CommonPartSerializer : PartSerializer
        {

            public override Part Serialize(Serializer serializer, Part parentPart, object o, TypeInfoItem typeInfoItem)
            {
                string partName = BuildPartName(serializer, parentPart, typeInfoItem, o.GetType().Name, "xml");

                Part part = new Part(serializer, partName, o.GetType());
                serializer._parts.Add(part);
                using (XmlTextWriter writer = serializer.CreateXmlWriter(part.Stream))
                {
                    // root is false, so child parts get no FormatVersion attribute, while the
                    // member's reference and type-name settings apply as for an inline element.
                    serializer.SerializeObject(writer, o, typeInfoItem.Name, typeInfoItem, false, null, false);
                    writer.Flush();
                }
                part.CloseStream();
                return part;
            }

            public override void Deserialize(Serializer serializer, XmlTextReader reader, Part parentPart, Part childPart, object parentObject, TypeInfoItem childTypeInfoItem)
            {
                object childObject = null;
                try
                {
                    long childReferenceId;
                    // TemporaryData keeps large parts on disk rather than in memory; both it and
                    // the reader over it are disposed before the member is assigned.
                    using (TemporaryData data = TemporaryData.Decompress(childPart.ZipEntry))
                        using (XmlTextReader childReader = new XmlTextReader(data.Stream))
                        {
                            // External entities and DTDs are not resolved while reading the part.
                            childReader.XmlResolver = null;
                            childReader.MoveToContent();
                            serializer.DeserializeObject(childPart, childReader, parentObject, childTypeInfoItem, ref childObject, out childReferenceId, true, null, null);
                        }
                    // A non-zero id means the part's text was a ReF_ reference rather than an
                    // object, so the assignment is deferred to DeserializeFixupReferences.
                    // Otherwise the new object is assigned only if the member is writable, since a
                    // read-only member was filled in place.
                    if (childReferenceId == 0)
                    {
                        if (childTypeInfoItem.CanWrite)
                            childTypeInfoItem.SetValue(parentObject, childObject);
                    }
                    else
                    {
                        serializer.AddReferenceLink(childReferenceId, parentObject, childTypeInfoItem);
                    }
                }
                catch
                {
                    if (!childTypeInfoItem.IgnoreDeserializeError)
                        throw;
                }
            }
        }

        /// <summary>
        /// Decompressed copy of a zip entry, held in memory or in a temporary file; Dispose
        /// releases the stream and deletes the file.
        /// </summary>
        private class TemporaryData : IDisposable
        {

            private Stream _stream;
            private string _fileName;

            private TemporaryData(MemoryStream stream)
            {
                _stream = stream;
            }

            private TemporaryData(FileStream stream, string fileName)
            {
                _stream = stream;
                _fileName = fileName;
            }

            ~TemporaryData()
            {
                Dispose();
            }

            /// <summary>
            /// Can run more than once: the stream is nulled after disposal, and a failed delete of
            /// the temporary file is ignored.
            /// </summary>
            public void Dispose()
            {
                if (_stream != null)
                {
                    _stream.Dispose();
                    _stream = null;
                }
                if (!string.IsNullOrEmpty(_fileName))
                {
                    try
                    {
                        System.IO.File.Delete(_fileName);
                    }
                    catch
                    {
                        // just in case - if couldn't delete, so be it
                    }
                }
            }

            /// <summary>
            /// Entries larger than c_MaxMemoryWhenDecompress (1024 × 1024 = 1048576 bytes) go to a
            /// temporary file, so a 3 MB entry goes to disk and a 500 KB one stays in memory. If
            /// the temporary file cannot be created or written, the entry is decompressed into
            /// memory after all.
            /// </summary>
            public static TemporaryData Decompress(C1ZipEntry entry)
            {
                if (entry.SizeUncompressed > c_MaxMemoryWhenDecompress)
                {
                    try
                    {
                        /// attempt to get the data into a temp file
                        string tempFile = System.IO.Path.GetTempFileName();
                        FileStream fileStream = new FileStream(tempFile, FileMode.Create);
                        Utils.Decompress(entry, fileStream);
                        return new TemporaryData(fileStream, tempFile);
                    }
                    catch
                    {
                        /// in case of error (removable media or other problems) :
                        /// attempt to get the data into a memory stream
                        return new TemporaryData(Utils.Decompress(entry));
                    }
                }
                else
                {
                    /// file is small: all data get into memory with no problem
                    return new TemporaryData(Utils.Decompress(entry));
                }
            }

            public Stream Stream
            {
                get { return _stream; }
            }
        }

        /// <summary>
        /// Formats a member is written in; Both is the zero value, so an item never configured is
        /// written in every format.
        /// </summary>
        private enum C1DocumentFormatsEnum
        {
            Both,
            C1d,
            OpenXml
        }


        #endregion

        #region Fields

        #region constants

        /// <summary>
        /// Whitespace mode exposed for readers; DeserializeObject itself sets Significant on the
        /// reader it uses.
        /// </summary>
        public const System.Xml.WhitespaceHandling c_DefWhiteSpaceHandling = System.Xml.WhitespaceHandling.Significant;
        /// <summary>
        /// Size in bytes above which TemporaryData decompresses to a temporary file instead of
        /// memory.
        /// </summary>
        internal const int c_MaxMemoryWhenDecompress = 1024 * 1024; // 1mb
        /// <summary>
        /// Text written for a null value, as attribute value or element content; IsNull compares
        /// against it when reading, so changing it would make existing documents read null members
        /// as ordinary text.
        /// </summary>
        private const string cNullConst = "{6A9BA82D-5458-41AD-B81C-15F7E6965F63}";
        /// <summary>
        /// Root part name used in C1dx when the root type's class attribute gives no part name.
        /// </summary>
        private const string cDefaultRootPartName = "root.xml";
        private const string cDefaultRootPartType = "root";
        /// <summary>
        /// Package-level relationships entry; Deserialize compares lowercased entry names against
        /// it, which works because the constant is itself lowercase.
        /// </summary>
        private const string cPackageRelationshipsPartName = "_rels/.rels";
        private const string cProcessingInstruction = "version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"";
        internal static ColorTypeConverter s_ColorTypeConverter = new ColorTypeConverter();
        #endregion

        #region private
        private Formatting _formatting;
        private bool _skipUnknownAttributes;
        private bool _skipUnknownElements;
        /// <summary>
        /// Per-type member metadata, kept for the whole lifetime of this serializer.
        /// </summary>
        private TypeInfoCache _cache;
        /// <summary>
        /// Parts of the package being written or read, created anew for each C1dx call.
        /// </summary>
        private Parts _parts;
        private C1ZipFile _zipFile;
        private int _indentation = 4;
        /// <summary>
        /// Last reference id handed out while writing; SerializeObject restarts it at 1 for the
        /// root.
        /// </summary>
        private long _nextReferenceId;
        /// <summary>
        /// When true the root element gets ref=1, so ReF_1 values elsewhere can point back to the
        /// root.
        /// </summary>
        private bool _serializeRefAttrForRoot = true;
        /// <summary>
        /// Deferred links of the current read; DeserializeObject clears this field in finally.
        /// </summary>
        private List<ReferenceLink> _referencesLinks;
        /// <summary>
        /// Object-to-id map of the current write, cleared when the root SerializeObject ends.
        /// </summary>
        private Dictionary<object, long> _serializeReferences;
        /// <summary>
        /// Id-to-object map of the current read, filled by CreateObject from ref attributes and
        /// cleared in finally.
        /// </summary>
        private Dictionary<long, object> _deserializeReferences;
        /// <summary>
        /// Stack of context lines pushed and popped around each step when logging is enabled;
        /// exceptions receive it so an error shows the path to the failing object.
        /// </summary>
        private List<string> _log = new List<string>();


        #region log masks
        private static string s_Log_ObjTextMask1 = Localization.Strings.Serializer.Log.ObjTextMask1;
        private static string s_Log_ObjTextMask2 = Localization.Strings.Serializer.Log.ObjTextMask2;
        private static string s_Log_ObjTextMask3 = Localization.Strings.Serializer.Log.ObjTextMask3;
        private static string s_Log_DeserializingObject = Localization.Strings.Serializer.Log.DeserializingObject;
        private static string s_Log_DeserializingProcessAttribute = Localization.Strings.Serializer.Log.DeserializingProcessAttribute;
        private static string s_Log_DeserializingArrayItem = Localization.Strings.Serializer.Log.DeserializingArrayItem;
        private static string s_Log_DeserializingCollectionItem = Localization.Strings.Serializer.Log.DeserializingCollectionItem;
        private static string s_Log_DeserializingProperty = Localization.Strings.Serializer.Log.DeserializingProperty;
        private static string s_Log_SerializingNullObject = Localization.Strings.Serializer.Log.SerializingNullObject;
        private static string s_Log_SerializingObject = Localization.Strings.Serializer.Log.SerializingObject;
        private static string s_Log_SerializingCollectionItem = Localization.Strings.Serializer.Log.SerializingCollectionItem;
        private static string s_Log_SerializingAttribute = Localization.Strings.Serializer.Log.SerializingAttribute;
        private static string s_Log_SerializingElement = Localization.Strings.Serializer.Log.SerializingElement;

        #endregion
        #endregion
        #endregion

        #region Public Serialization members

        public Serializer()
            : base()
        {
            _cache = new TypeInfoCache(this);
        }

        /// <summary>
        /// Indentation 2 instead of the default 4, with indented formatting; a plain Serializer
        /// keeps the default Formatting value.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static Serializer CreateFormattedSerializer()
        {
            return new Serializer()
            {
                Indentation = 2,
                Formatting = Formatting.Indented
            };
        }

        #endregion

        #region Internal Serialization normalized

        #region Utils

        private static string GetXmlPosition(XmlTextReader reader)
        {
            return string.Format(Localization.Strings.Serializer.Errors.XmlPositionMask, reader.LineNumber,
                reader.LinePosition, reader.Name);
        }

        /// <summary>
        /// Each namespace becomes an xmlns:prefix attribute, the prefix being the qualified name
        /// with its first six characters removed; for a name such as xmlns:abc this leaves abc.
        /// </summary>
        private static void WriteNamespaces(XmlTextWriter writer, XmlSerializerNamespaces namespaces)
        {
            if (namespaces != null)
            {
                XmlQualifiedName[] array = namespaces.ToArray();
                for (int i = 0; i < array.Length; i++)
                {
                    writer.WriteAttributeString("xmlns", array[i].Name.Remove(0, 6), null, array[i].Namespace);
                }
            }
        }

        /// <summary>
        /// Only the root element gets FormatVersion, and only if the object provides a non-null
        /// version; DeserializeObject reads a FormatVersion attribute only while the FormatVersion
        /// property is still null.
        /// </summary>
        private static void SerializeFormatVersionAtribute(XmlTextWriter writer, object o)
        {
            IC1FormatVersionProvider provider = o as IC1FormatVersionProvider;
            if (provider == null)
                return;
            C1FormatVersion version = provider.GetFormatVersion();
            if (version == null)
                return;
            writer.WriteAttributeString("FormatVersion", version.ToString());
        }

        /// <summary>
        /// Reference values are ReF_ followed by the decimal id, for example ReF_12; IsReference
        /// parses the digits after the four-character prefix back into 12, and long.Parse throws if
        /// they are not a number.
        /// </summary>
        private static string GetReferenceIdXmlValue(long referenceId)
        {
            return string.Format("ReF_{0}", referenceId);
        }

        private static bool IsReference(string s, ref long referenceId)
        {
            if (s.StartsWith("ReF_"))
            {
                referenceId = long.Parse(s.Substring(4));
                return true;
            }
            return false;
        }

        private static bool IsNull(string s)
        {
            return s == cNullConst;
        }

        /// <summary>
        /// A value like rId3 names relationship 3 of the current part; without a current part, as
        /// in C1d, or with a non-numeric suffix, the value is not treated as a relationship.
        /// </summary>
        private static bool IsRelationship(Part part, string s, out Part destPart)
        {
            if (part != null && s.StartsWith("rId"))
            {
                long rid;
                if (long.TryParse(s.Substring(3), out rid))
                {
                    foreach (Relationship r in part.Relationships)
                    {
                        if (r.Id == rid)
                        {
                            destPart = r.Part;
                            return true;
                        }
                    }
                }
            }
            destPart = null;
            return false;
        }

        #endregion

        #region Log

        /// <summary>
        /// LogPush and LogPop change _log only when TelviLor.BuildSerializerLog is set, so pairs
        /// stay balanced as long as the flag does not change during a call.
        /// </summary>
        private void LogPush(string s)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                _log.Add(s);
        }

        private void LogPop()
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                _log.RemoveAt(_log.Count - 1);
        }

        private void LogPushSerializeObject(object o)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                if (o == null)
                    LogPush(s_Log_SerializingNullObject);
                else
                    LogPush(string.Format(s_Log_SerializingObject, o.ToString(), o.GetType().FullName));
        }

        private void LogPushSerializeCollectionItem(int itemIndex)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_SerializingCollectionItem, itemIndex));
        }

        private void LogPushSerializeAttribute(TypeInfoItem tii)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_SerializingAttribute, tii.Name));
        }

        private void LogPushSerializeElement(TypeInfoItem tii)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_SerializingElement, tii.Name));
        }

        /// <summary>
        /// Picks the log text by what is known: neither object nor type, a type only, or an object
        /// whose type is taken from the object when none was given.
        /// </summary>
        private string GetObjText(object obj, Type objType)
        {
            if (obj == null && objType == null)
                return s_Log_ObjTextMask1;
            else if (obj == null)
                return string.Format(s_Log_ObjTextMask2, objType.FullName);

            if (objType == null)
                objType = obj.GetType();
            return string.Format(s_Log_ObjTextMask3, obj.ToString(), objType.FullName);
        }

        private void LogPushDeserializeObject(object obj, Type objType, string xmlElementName)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_DeserializingObject, xmlElementName, GetObjText(obj, objType)));
        }

        private void LogPushDeserializeCollectionItem(object obj, Type objType, string xmlElementName, int itemIndex, string elemName)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_DeserializingCollectionItem, itemIndex, elemName, GetObjText(obj, objType)));
        }

        private void LogPushDeserializeArrayItem(object obj, Type objType, string xmlElementName, int itemIndex)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_DeserializingArrayItem, itemIndex, GetObjText(obj, objType)));
        }

        private void LogPushDeserializeProcessAttribute(object obj, Type objType, string xmlElementName, string attrName)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_DeserializingProcessAttribute, attrName, GetObjText(obj, objType)));
        }

        private void LogPushDeserializeProperty(object obj, Type objType, string xmlElementName, TypeInfoItem item, string elemName)
        {
            if (C1.FenleVel.TelviLor.BuildSerializerLog)
                LogPush(string.Format(s_Log_DeserializingProperty, item.Name, elemName, GetObjText(obj, objType)));
        }

        #endregion

        #region Internal

        private void AddReferenceLink(long referenceId, object obj, TypeInfoItem objProperty)
        {
            if (_referencesLinks == null) _referencesLinks = new List<ReferenceLink>();
            _referencesLinks.Add(new ReferenceLink(referenceId, obj, objProperty));
        }

        private void AddReferenceLink(long referenceId, IList list)
        {
            if (_referencesLinks == null) _referencesLinks = new List<ReferenceLink>();
            _referencesLinks.Add(new ReferenceLink(referenceId, list));
        }

        /// <summary>
        /// Resolves an assembly request to an already loaded assembly with exactly the same full
        /// name, returning null when none matches. Serialization and deserialization hook it only
        /// for the duration of a call.
        /// </summary>
        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            // try to load superseded assembly
            foreach (Assembly asm in (sender as AppDomain).GetAssemblies())
            {
                if (asm.FullName == args.Name)
                    return asm;
            }
            return null;
        }

        /// <summary>
        /// OwnedCollection and Util.FastList take deserialized items through AddWhenDeserialize;
        /// any other IList through Add.
        /// </summary>
        private void AddToList(IList list, object obj)
        {
            OwnedCollection owned = list as OwnedCollection;
            if (owned != null)
                owned.AddWhenDeserialize(obj);
            else
            {
                Util.FastList fastList = list as Util.FastList;
                if (fastList != null)
                {
                    fastList.AddWhenDeserialize(obj);
                }
                else
                    list.Add(obj);
            }
        }

        /// <summary>
        /// Text needs xml:space=preserve when it starts or ends with a space or holds a control
        /// character below 32, such as tab or newline: a leading space or a line break is
        /// preserved, an inner space alone is not. With Significant whitespace handling on the
        /// reader, that attribute keeps such text intact.
        /// </summary>
        private bool IsTextShouldBePreserved(string text)
        {
            if (string.IsNullOrEmpty(text))
                return false;
            if (text.StartsWith(" ") || text.EndsWith(" "))
                return true;
            foreach (char ch in text)
            {
                if (ch < 32) // #10, #9 ... etc
                    return true;
            }
            return false;
        }

        private void SerializeXmlSpaceAttribute(XmlTextWriter writer, string text)
        {
            if (!IsTextShouldBePreserved(text))
                return;
            writer.WriteAttributeString("xml:space", "preserve");
        }

        /// <summary>
        /// Writes an object's members into its open start element. Attribute members come first
        /// because an XmlTextWriter accepts attributes only before any content. An
        /// IC1SerializableObject with non-null Text is written as that text and nothing more.
        /// Separate-part members follow: in C1dx each becomes its own part plus an rId attribute,
        /// which is why they too precede element content; in C1d they are written inline as
        /// elements. Inline element members come last.
        /// </summary>
        private void MapType(XmlTextWriter writer, object o)
        {
            TypeInfo ti = _cache.GetTypeInfo(o.GetType());
            foreach (TypeInfoItem item in ti.Attributes)
            {
                LogPushSerializeAttribute(item);
                object propValue;
                if (item.IsSerializable(Format) && item.IsSerializationNeeded(o, out propValue))
                    SerializeAttribute(writer, item, propValue);
                LogPop();
            }

            IC1SerializableObject isso = o as IC1SerializableObject;
            if (isso != null)
            {
                string s = isso.Text;
                if (s != null)
                {
                    SerializeXmlSpaceAttribute(writer, s);
                    writer.WriteString(s);
                    return;
                }
            }
            if (Format == C1DocumentFormatEnum.C1dx)
            {
                foreach (TypeInfoItem item in ti.DifferentParts)
                {
                    LogPushSerializeElement(item);
                    object propValue;
                    if (item.IsSerializable(Format) && item.IsSerializationNeeded(o, out propValue))
                        SerializeElementInDifferentPart(writer, item, propValue);
                    LogPop();
                }
            }
            else
            {
                foreach (TypeInfoItem item in ti.DifferentParts)
                {
                    LogPushSerializeElement(item);
                    object propValue;
                    if (item.IsSerializable(Format) && item.IsSerializationNeeded(o, out propValue))
                        SerializeElement(writer, item, propValue);
                    LogPop();
                }
            }
            foreach (TypeInfoItem item in ti.Elements)
            {
                LogPushSerializeElement(item);
                object propValue;
                if (item.IsSerializable(Format) && item.IsSerializationNeeded(o, out propValue))
                    SerializeElement(writer, item, propValue);
                LogPop();
            }
        }

        /// <summary>
        /// Sets the parent both ways that apply: through the C1ParentReference member and through
        /// IC1SerializableObject.SetParent.
        /// </summary>
        private void DoSetParent(object obj, TypeInfo objTypeInfo, object parent)
        {
            if (objTypeInfo != null)
            {
                objTypeInfo.SetParent(obj, parent);
            }
            IC1SerializableObject ser = obj as IC1SerializableObject;
            if (ser != null)
            {
                ser.SetParent(parent);
            }
        }

        /// <summary>
        /// Gives each distinct object one id for the current write: an object seen before keeps its
        /// id, a new one gets the next number. Example: the root is registered as 1, so the first
        /// other object asked for gets 2. The dictionary uses the objects' Equals and GetHashCode,
        /// so two equal objects share one id.
        /// </summary>
        private long SerializeGetReferenceId(object obj)
        {
            long referenceId;
            if (_serializeReferences == null)
            {
                _nextReferenceId++;
                referenceId = _nextReferenceId;
                _serializeReferences = new Dictionary<object, long>();
                _serializeReferences.Add(obj, referenceId);
            }
            else if (!_serializeReferences.TryGetValue(obj, out referenceId))
            {
                _nextReferenceId++;
                referenceId = _nextReferenceId;
                _serializeReferences.Add(obj, referenceId);
            }
            return referenceId;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SerializeTypeName(XmlTextWriter writer, object o, C1TypeSerializationEnum typeSerialization)
        {
            if (typeSerialization == C1TypeSerializationEnum.None)
                return;
            string typeName = SerializeGetTypeName(o, typeSerialization);
            if (typeName != null)
                writer.WriteAttributeString("type", typeName);
        }

        /// <summary>
        /// Only the Default mode produces a name; other modes return null and no type attribute is
        /// written. A registered alias wins; otherwise the type name is encoded, with the second
        /// GetTypeName argument false for types from the TelviLor assembly and true for all others.
        /// </summary>
        private string SerializeGetTypeName(object o, C1TypeSerializationEnum typeSerialization)
        {
            System.Type objectType = o.GetType();
            string typeName = null;
            if (typeSerialization == C1TypeSerializationEnum.Default)
            {
                TypeAlias alias = GetAliasByType(objectType);
                if (alias == null)
                {
                    if (objectType.Assembly == typeof(TelviLor).Assembly)
                        typeName = Utils.EncodeTypeName(GetTypeName(objectType, false));
                    else
                        typeName = Utils.EncodeTypeName(GetTypeName(objectType, true));
                }
                else
                    typeName = alias.Alias;
            }
            return typeName;
        }

        /// <summary>
        /// Reference targets get ref=n with the bare number, while members pointing at them carry
        /// ReF_n text; both draw on the same id from SerializeGetReferenceId.
        /// </summary>
        private void SerializeReferenceAttribute(XmlTextWriter writer, object o, TypeInfoItem typeInfoItem)
        {
            if (typeInfoItem.IsReferenceDest == false) return;
            long referenceId = SerializeGetReferenceId(o);
            writer.WriteAttributeString("ref", referenceId.ToString());
        }

        /// <summary>
        /// Color gets the shared color converter. A type whose class attribute sets
        /// IgnoreTypeConverter gets none, so it is written as an element with members. Otherwise
        /// TypeDescriptor's converter is used if IsValidTypeConverter accepts it; any exception
        /// counts as no converter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual TypeConverter GetTypeConverter(Type type)
        {
            if (type == typeof(System.Drawing.Color))
                return s_ColorTypeConverter;

            TypeInfo typeInfo = _cache.GetTypeInfo(type);
            if (typeInfo != null && typeInfo.IgnoreTypeConverter)
                return null;
            try
            {
                TypeConverter converter = TypeDescriptor.GetConverter(type);
                if (!IsValidTypeConverter(converter))
                    converter = null;
                return converter;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes one value under serializeName as an attribute or element, as typeInfoItem says.
        /// Branches in order: null becomes the null marker; a C1Reference member becomes ReF_n
        /// text, the object itself being written where it is a reference target; a Type becomes its
        /// encoded name; a value with a string converter becomes text; anything else becomes an
        /// element holding either collection items or the mapped members.
        /// </summary>
        private void SerializeObject(XmlTextWriter writer, object o, string serializeName, TypeInfoItem typeInfoItem, bool isArrayItem, XmlSerializerNamespaces namespaces, bool root)
        {
            LogPushSerializeObject(o);

            if (o == null)
            {
                if (typeInfoItem.IsAttribute)
                    writer.WriteAttributeString(serializeName, typeInfoItem.Namespace, cNullConst);
                else
                {
                    writer.WriteStartElement(serializeName, typeInfoItem.Namespace);
                    writer.WriteString(cNullConst);
                    writer.WriteEndElement();
                }
                LogPop();
            }
            else if (typeInfoItem != null && typeInfoItem.IsReference)
            {
                // Asking for the id here registers the object if it has none yet, so a reference
                // written before its target still matches the ref attribute the target gets later.
                long referenceId = SerializeGetReferenceId(o);
                string s = GetReferenceIdXmlValue(referenceId);
                if (typeInfoItem.IsAttribute)
                    writer.WriteAttributeString(serializeName, typeInfoItem.Namespace, s);
                else
                {
                    writer.WriteStartElement(serializeName, typeInfoItem.Namespace);
                    writer.WriteString(s);
                    writer.WriteEndElement();
                }
                LogPop();
            }
            else if (o is Type) // now we serialize type reference as element
            {
                string typename = Utils.EncodeTypeName(GetTypeName((Type)o, false));
                if (typeInfoItem.IsAttribute)
                    writer.WriteAttributeString(serializeName, typeInfoItem.Namespace, typename);
                else
                {
                    writer.WriteStartElement(serializeName, typeInfoItem.Namespace);
                    writer.WriteString(typename);
                    writer.WriteEndElement();
                }
                LogPop();
            }
            else
            {
                // Converter path, skipped when the member ignores converters; GetTypeConverter
                // also returns null when the class does.
                if (typeInfoItem == null || !typeInfoItem.IgnoreTypeConverter)
                {
                    TypeConverter converter = GetTypeConverter(o.GetType(), typeInfoItem);
                    if (converter != null && converter.CanConvertTo(typeof(string)))
                    {
                        // With CheckSerializable, a value whose converter cannot also read strings
                        // is not written at all, though CheckSerializeProgress still runs.
                        if (!typeInfoItem.CheckSerializable || converter.CanConvertFrom(typeof(string)))
                        {
                            string s = converter.ConvertToString(this, System.Globalization.CultureInfo.InvariantCulture, o);
                            if (s != null)
                            {
                                // bool text is lowercased, so True becomes true.
                                if (o.GetType().Equals(typeof(bool)))
                                    s = s.ToLower();

                                if (typeInfoItem.IsAttribute)
                                    writer.WriteAttributeString(serializeName, typeInfoItem.Namespace, s);
                                else
                                {
                                    // Element form writes, in order: FormatVersion for the root,
                                    // type unless this is an array item, ref, xml:space when
                                    // needed, then the text.
                                    writer.WriteStartElement(serializeName, typeInfoItem.Namespace);
                                    if (root)
                                        SerializeFormatVersionAtribute(writer, o);
                                    if (!isArrayItem)
                                        SerializeTypeName(writer, o, typeInfoItem.TypeSerialization);
                                    SerializeReferenceAttribute(writer, o, typeInfoItem);
                                    SerializeXmlSpaceAttribute(writer, s);
                                    writer.WriteString(s);
                                    writer.WriteEndElement();
                                }
                            }
                        }
                        CheckSerializeProgress(o);
                        LogPop();
                        return;
                    }
                }
                // An object without a usable converter is written as an element unless
                // CheckSerializable is set, type names are off, its type lacks a parameterless
                // constructor and it is not an array; in that case it is left out, since it could
                // not be created again on read.
                if (!typeInfoItem.CheckSerializable || typeInfoItem.TypeSerialization != C1TypeSerializationEnum.None ||
                    _cache.HasParameterlessConstructor(o) || o is Array)
                {
                    writer.WriteStartElement(serializeName, typeInfoItem.Namespace);
                    if (root)
                        SerializeFormatVersionAtribute(writer, o);
                    if (namespaces != null)
                        WriteNamespaces(writer, namespaces);
                    // Collections are written as their items: each child element is named by the
                    // member's alias for the item type or by the item's encoded type name, which
                    // is how reading learns each item's type, and Type items use the name Type.
                    // The synthetic item turns off type attributes and passes on the collection's
                    // reference flags.
                    if (typeInfoItem.IsCollection || typeInfoItem.IsArray || (o is ICollection))
                    {
                        if (!isArrayItem)
                            SerializeTypeName(writer, o, typeInfoItem.TypeSerialization);
                        SerializeReferenceAttribute(writer, o, typeInfoItem);
                        ICollection col = (ICollection)o;

                        TypeInfoItem ti = new TypeInfoItem();
                        ti.DefaultValue = null;
                        ti.FieldInfo = null;
                        ti.IsAttribute = false;
                        ti.Name = null;
                        ti.Namespace = null;
                        ti.PropertyInfo = null;
                        ti.TypeSerialization = C1TypeSerializationEnum.None;
                        ti.IsReference = typeInfoItem.IsItemsAreReferences;
                        ti.IsReferenceDest = typeInfoItem.IsItemsAreReferencesDest;
                        int itemIndex = 0;
                        foreach (object o2 in col)
                        {
                            LogPushSerializeCollectionItem(itemIndex);
                            if (o2 is Type)
                                SerializeObject(writer, o2, "Type", ti, typeInfoItem.IsArray, null, false);
                            else
                            {
                                string typeName = null;
                                if (typeInfoItem.Aliases != null)
                                {
                                    typeName = typeInfoItem.Aliases.GetAliasByType(o2.GetType()).Alias;
                                }
                                if (typeName == null)
                                {
                                    typeName = SerializeGetTypeName(o2, C1TypeSerializationEnum.Default);
                                }
                                SerializeObject(writer, o2, typeName, ti, typeInfoItem.IsArray, null, false);
                            }
                            itemIndex++;
                            LogPop();
                        }
                    }
                    else
                    {
                        // Type and ref attributes precede the member attributes MapType writes,
                        // which reading relies on: DeserializeObject fixes the object's type and
                        // creates it at the first member attribute.
                        if (!isArrayItem)
                            SerializeTypeName(writer, o, typeInfoItem.TypeSerialization);
                        SerializeReferenceAttribute(writer, o, typeInfoItem);
                        MapType(writer, o);
                    }
                    writer.WriteEndElement();
                }
                CheckSerializeProgress(o);
                LogPop();
            }
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// Runs after the whole tree is read so references may point forward. Each link looks up
        /// its id among the objects registered by CreateObject; a missing id throws naming the
        /// member or list, otherwise the object is assigned to the member or appended to the list
        /// in link order.
        /// </summary>
        private void DeserializeFixupReferences()
        {
            if (_referencesLinks != null)
            {
                foreach (ReferenceLink link in _referencesLinks)
                {
                    object obj;
                    if (!_deserializeReferences.TryGetValue(link.ReferenceId, out obj))
                    {
                        if (link.List == null)
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ResolveReference, link.ReferenceId, link.ObjProperty.Name, link.Obj.GetType().Name));
                        else
                            throw new Exception(string.Format(Localization.Strings.Serializer.Errors.ResolveReference2, link.ReferenceId, link.List.GetType().Name));
                    }
                    if (link.List == null)
                        link.ObjProperty.SetValue(link.Obj, obj);
                    else
                        AddToList(link.List, obj);
                }
            }
        }

        private void DoAfterDeserialize(object obj)
        {
            IC1SerializableObject ser = obj as IC1SerializableObject;
            if (ser != null)
            {
                ser.AfterDeserialization(this);
            }
        }

        /// <summary>
        /// Aliases registered on the serializer are tried before Utils.FindType.
        /// </summary>
        private Type GetType(string typeName)
        {
            Type type = GetTypeByAlias(typeName);
            if (type != null)
                return type;
            return Utils.FindType(typeName);
        }

        /// <summary>
        /// Item type from the int indexer named Item: List&lt;Foo&gt; gives Foo, ArrayList gives
        /// object, and a list without such an indexer gives null, meaning no type check for its
        /// children.
        /// </summary>
        private static Type GetItemType(IList list)
        {
            PropertyInfo indexer = list.GetType().GetProperty("Item", new Type[] { typeof(int) });
            return (indexer == null) ? null : indexer.PropertyType;
        }

        /// <summary>
        /// Works out the type of the element being read, at most once per element since
        /// resultTypeResolved short-circuits later calls; it runs at the first member attribute and
        /// again after the attribute loop. When skipping unknown elements it may return unresolved,
        /// which DeserializeObject reports as UnknownElement. On success it fetches the cached
        /// TypeInfo.
        /// </summary>
        private void ResolveObjectType(XmlTextReader reader, object parent, string attrTypeName, string elementName, TypeInfoItem parentTypeInfoItem, Aliases localAliases, Type expectedType, ref object result, ref Type resultType, ref TypeInfo resultTypeInfo,
            ref bool resultTypeResolved, bool allowRecreateObject)
        {
            if (resultTypeResolved)
                return;

            // When the caller's object must be kept, as for the root of Deserialize into an
            // existing object, its runtime type is used and the XML type is not consulted.
            if (!allowRecreateObject && result != null)
            {
                resultType = result.GetType();
            }
            else
            {
                Type valueType = (result == null) ? null : result.GetType();
                // No member context, meaning the root element or a collection or array item: the
                // type comes from the type attribute, the element name Type, or the element name
                // itself, local aliases first. An existing object of a different type is dropped
                // so a new one is created.
                if (parentTypeInfoItem == null)
                {
                    if (attrTypeName != null)
                    {
                        if (localAliases != null)
                        {
                            resultType = localAliases.GetTypeByAlias(elementName);
                        }
                        if (resultType == null)
                        {
                            resultType = GetType(Utils.DecodeTypeName(attrTypeName));
                        }
                        if (resultType == null)
                        {
                            throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                string.Format(Localization.Strings.Serializer.Errors.TypeAttributeResolving, GetXmlPosition(reader), attrTypeName));
                        }
                        if (valueType != resultType)
                            result = null;
                    }
                    else if (elementName == "Type")
                    {
                        resultType = typeof(Type);
                    }
                    else
                    {
                        if (localAliases != null)
                        {
                            resultType = localAliases.GetTypeByAlias(elementName);
                        }
                        if (resultType == null)
                        {
                            resultType = GetType(Utils.DecodeTypeName(elementName));
                        }
                        // Unknown element name: with no object to fall back on it is skipped or
                        // rejected; with one, that object's type is kept.
                        if (resultType == null)
                        {
                            if (result == null)
                            {
                                if (_skipUnknownElements)
                                    return;
                                else
                                    throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                        string.Format(Localization.Strings.Serializer.Errors.CantCreateElementItsTypeUnknown, elementName, GetXmlPosition(reader)));
                            }
                            resultType = valueType;
                        }
                        else
                        {
                            if (valueType != resultType)
                                result = null;
                        }
                    }
                    // Items must fit their container: expectedType is the array's element type or
                    // the list's indexer type.
                    if (expectedType != null && !expectedType.IsAssignableFrom(resultType))
                    {
                        throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                            string.Format(Localization.Strings.Serializer.Errors.InvalidTypeAttribute, GetXmlPosition(reader), attrTypeName ?? elementName));
                    }
                }
                else
                {
                    // Read-only member: the element fills the object the member already holds, so
                    // that object must exist.
                    if (!parentTypeInfoItem.CanWrite)
                    {
                        result = parentTypeInfoItem.GetValue(parent);
                        if (result == null)
                            throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                string.Format(Localization.Strings.Serializer.Errors.ContentProperty,
                                parentTypeInfoItem.Name, parent.GetType().Name, GetXmlPosition(reader)));

                        resultType = result.GetType();
                    }
                    else
                    {
                        // A type attribute on a member element selects a subtype, which must be
                        // assignable to the member's declared type: for a member declared as
                        // Shape, a type naming a class derived from Shape is created, while an
                        // unrelated class throws.
                        if (attrTypeName != null)
                        {
                            resultType = GetType(Utils.DecodeTypeName(attrTypeName));
                            if (resultType == null)
                            {
                                throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                    string.Format(Localization.Strings.Serializer.Errors.TypeAttributeResolving, GetXmlPosition(reader), attrTypeName));
                            }
                            if (!parentTypeInfoItem.ItemType.IsAssignableFrom(resultType))
                            {
                                throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                    string.Format(Localization.Strings.Serializer.Errors.InvalidTypeAttribute, GetXmlPosition(reader), attrTypeName));
                            }
                        }
                        else
                        {
                            // Content members are also filled in place; otherwise a new object of
                            // the declared type will be created.
                            if (parentTypeInfoItem.TypeSerialization == C1TypeSerializationEnum.Content)
                            {
                                result = parentTypeInfoItem.GetValue(parent);
                                if (result == null)
                                    throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                        string.Format(Localization.Strings.Serializer.Errors.ContentProperty,
                                        parentTypeInfoItem.Name, parent.GetType().Name, GetXmlPosition(reader)));

                                resultType = result.GetType();
                            }
                            else
                                resultType = parentTypeInfoItem.ItemType;
                        }
                    }
                }
            }

            resultTypeInfo = _cache.GetTypeInfo(resultType);
            resultTypeResolved = true;
        }

        /// <summary>
        /// Gets the object for the current element, at most once, guarded by resultInstanceCreated.
        /// With no object yet: a Type element is resolved from its text; with no text the type's
        /// constructor is used; with text a converter is tried first, and a missing or failed
        /// conversion falls back to the constructor, the text then reaching the object through
        /// IC1SerializableObject.Text. The parent is set on newly created objects other than Type
        /// values.
        /// </summary>
        private void CreateObject(XmlTextReader reader, object parent, string attrTypeName, string elementName, TypeInfoItem parentTypeInfoItem, string elementText, bool useTypeConverterOnly, long resultRefId, ref object result, Type resultType, TypeInfo resultTypeInfo,
            ref bool resultInstanceCreated)
        {
            if (resultInstanceCreated)
                return;

            if (result == null)
            {
                if (resultType == typeof(Type))
                    result = Utils.FindType(Utils.DecodeTypeName(elementText));
                else
                {
                    // elementText is null when creation is triggered by an attribute or child
                    // element, and string.Empty for an empty element such as <Name/>, which goes
                    // through the converter path with empty text.
                    if (elementText == null)
                        result = resultTypeInfo.CreateInstance();
                    else
                    {
                        TypeConverter converter = GetTypeConverter(resultType, parentTypeInfoItem);
                        if (converter == null && useTypeConverterOnly)
                            throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                string.Format(Localization.Strings.Serializer.Errors.DeserializeElementTextGetTypeConverter,
                                reader.Name, resultType.Name, GetXmlPosition(reader)));

                        if (converter != null)
                        {
                            try
                            {
                                result = converter.ConvertFromString(this, System.Globalization.CultureInfo.InvariantCulture, elementText);
                            }
                            catch (Exception ex)
                            {
                                if (useTypeConverterOnly)
                                    throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                        string.Format(Localization.Strings.Serializer.Errors.DeserializeElementTextInvokeTypeConverter,
                                        elementName, elementText, resultType.Name, GetXmlPosition(reader), ex.Message), ex);
                            }
                        }
                        if (result == null)
                            result = resultTypeInfo.CreateInstance();
                    }
                    DoSetParent(result, resultTypeInfo, parent);
                }
                // An element named SystemInfo also stores its object in the SystemInfo property,
                // which IsWPFColorCorrectionNeeded reads.
                if (elementName == "SystemInfo")
                    SystemInfo = result as SystemInfo;
            }
            // A ref attribute registers the object under its id, including an object that was
            // reused rather than created; the same id twice in one document throws.
            if (resultRefId > 0)
            {
                if (_deserializeReferences == null)
                    _deserializeReferences = new Dictionary<long, object>();
                if (_deserializeReferences.ContainsKey(resultRefId))
                {
                    throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                        string.Format(Localization.Strings.Serializer.Errors.ObjectAlreadyAddedToReferences, result.ToString(), result.GetType().FullName, resultRefId));
                }
                _deserializeReferences.Add(resultRefId, result);
            }
            // Lists are emptied before children are added, so a reused list or one prefilled by
            // its constructor ends up holding exactly the deserialized items.
            IList ilist = result as IList;
            if (ilist != null)
                ilist.Clear();

            resultInstanceCreated = true;
        }

        /// <summary>
        /// Advances the reader to the end element with the given name at the given depth and leaves
        /// it there; an empty element at that depth has no end element, so nothing is read. If no
        /// such end element exists the reader runs to the end of the input.
        /// </summary>
        private void SkipTo(XmlTextReader reader, int depth, string name)
        {
            if (reader.Depth == depth && reader.IsEmptyElement)
                return;
            do
            {
                if (reader.Depth == depth && reader.NodeType == XmlNodeType.EndElement && reader.Name == name)
                    break;
            } while (reader.Read());
        }

        enum DeserializeResult
        {
            Success,
            UnknownElement
        }

        /// <summary>
        /// Reads one element into result and leaves the reader on its end element, or on the
        /// element or one of its attributes when it is empty, so the caller's next Read reaches the
        /// following sibling. Attributes come first, then arrays, empty elements, text content or
        /// child elements. resultReferenceId returns the id when the content is a ReF_ reference;
        /// the object is then left unset and the caller records a link.
        /// </summary>
        private DeserializeResult DeserializeObject(Part part, XmlTextReader reader, object parent, TypeInfoItem parentTypeInfoItem,
            ref object result, out long resultReferenceId, bool allowRecreateObject, Aliases localAliases, Type expectedType)
        {
            resultReferenceId = 0;
            long _referenceId = 0;
            TypeInfo resultTypeInfo = null;
            Type resultType = null;
            string attrTypeName = null;
            bool resultInstanceCreated = false;
            bool resultTypeResolved = false;

            bool isReaderIsEmpty = reader.IsEmptyElement;
            string elementName = reader.Name;

            LogPushDeserializeObject(result, resultType, elementName);

            // The reader must be positioned on a start element.
            if (reader.NodeType != XmlNodeType.Element)
            {
                throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                    string.Format(Localization.Strings.Serializer.Errors.InvalidContent,
                    GetXmlPosition(reader)));

            }

            // attributes
            while (reader.MoveToNextAttribute())
            {
                // type, FormatVersion, ref and xml:space are reserved; every other attribute is a
                // member value. At the first member attribute the type is resolved and the object
                // created, so reserved attributes have effect only when they come before it in the
                // element.
                LogPushDeserializeProcessAttribute(result, resultType, elementName, reader.Name);
                if (reader.Name == "xml:space")
                {
                    LogPop();
                }
                else if (reader.Name == "type")
                {
                    attrTypeName = reader.Value;
                    LogPop();
                }
                else if (reader.Name == "FormatVersion" && FormatVersion == null)
                {
                    FormatVersion = C1FormatVersion.Parse(reader.Value, false);
                    LogPop();
                }
                else if (reader.Name == "ref")
                {
                    _referenceId = long.Parse(reader.Value);
                    LogPop();
                }
                else
                {
                    LogPop();
                    ResolveObjectType(reader, parent, attrTypeName, elementName, parentTypeInfoItem, localAliases, expectedType, ref result, ref resultType, ref resultTypeInfo, ref resultTypeResolved, allowRecreateObject);
                    if (!resultTypeResolved)
                        return DeserializeResult.UnknownElement;
                    // Arrays cannot carry member attributes.
                    if (resultType.IsArray)
                        throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                            string.Format(Localization.Strings.Serializer.Errors.InvalidContent,
                            GetXmlPosition(reader)));

                    CreateObject(reader, parent, attrTypeName, elementName, parentTypeInfoItem, null, false, _referenceId, ref result, resultType, resultTypeInfo, ref resultInstanceCreated);
                    // Unknown attribute names are ignored when SkipUknownAttributes is set and
                    // rejected otherwise.
                    TypeInfoItem item = resultTypeInfo.FindItemByName(reader.Name);
                    if (item == null)
                    {
                        if (!_skipUnknownAttributes)
                            throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                string.Format(Localization.Strings.Serializer.Errors.UnknownAttribute, reader.Name, resultType.Name,
                                GetXmlPosition(reader)));
                    }
                    else
                    {
                        LogPushDeserializeProperty(result, resultType, elementName, item, reader.Name);
                        DeserializeAttribute(part, reader, result, resultType, item);
                        LogPop();
                    }
                }
            }

            ResolveObjectType(reader, parent, attrTypeName, elementName, parentTypeInfoItem, localAliases, expectedType, ref result, ref resultType, ref resultTypeInfo, ref resultTypeResolved, allowRecreateObject);

            // Array elements: each child is read with no member context, with the element type as
            // expected type and the member's aliases, and the collected values become a typed
            // array. Reference results are not linked here, which matches TypeInfo forbidding
            // references in arrays. The array is created fresh and replaces any existing value.
            if (resultType.IsArray)
            {
                ArrayList list = new ArrayList();
                if (!isReaderIsEmpty)
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.EndElement)
                            break;
                        LogPushDeserializeArrayItem(result, resultType, elementName, list.Count);
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            object itemValue = null;
                            long itemReferenceID;
                            DeserializeObject(part, reader, parent, null, ref itemValue, out itemReferenceID, true, parentTypeInfoItem == null ? null : parentTypeInfoItem.Aliases, resultType.GetElementType());
                            list.Add(itemValue);
                        }
                        LogPop();
                    }
                result = list.ToArray(resultType.GetElementType());
                CheckDeserializeProgress(result);
                LogPop();
                return DeserializeResult.Success;
            }

            // content
            if (isReaderIsEmpty)
            {
                // Empty element: the object is created with empty text unless an attribute already
                // created it.
                if (!resultInstanceCreated)
                    CreateObject(reader, parent, attrTypeName, elementName, parentTypeInfoItem, string.Empty, false, _referenceId, ref result, resultType, resultTypeInfo, ref resultInstanceCreated);
                DoAfterDeserialize(result);
                CheckDeserializeProgress(result);
                LogPop();
                return DeserializeResult.Success;
            }

            // parse until EndElement node
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    // Child element: the object is created now if attributes did not do it. The
                    // child is a member when its name matches one, otherwise an item when the
                    // object is an IList; member names are checked first, so in a list type a
                    // child named like a member sets that member.
                    case XmlNodeType.Element:
                        {
                            CreateObject(reader, parent, attrTypeName, elementName, parentTypeInfoItem, null, false, _referenceId, ref result, resultType, resultTypeInfo, ref resultInstanceCreated);
                            IList list = result as IList;
                            TypeInfoItem item = resultTypeInfo.FindItemByName(reader.Name);
                            if (item == null && list == null)
                            {
                                if (_skipUnknownElements)
                                    SkipTo(reader, reader.Depth, reader.Name);
                                else
                                    throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                        string.Format(Localization.Strings.Serializer.Errors.UnknownElement, reader.Name, resultType.Name,
                                        GetXmlPosition(reader)));
                            }
                            else
                            {
                                if (item == null)
                                    LogPushDeserializeCollectionItem(result, resultType, elementName, list.Count, reader.Name);
                                else
                                    LogPushDeserializeProperty(result, resultType, elementName, item, reader.Name);

                                Aliases childLocalAliases = null;
                                if (list == null)
                                    childLocalAliases = item.Aliases;
                                else
                                    childLocalAliases = (parentTypeInfoItem == null) ? null : parentTypeInfoItem.Aliases;


                                // Depth and name are kept so SkipTo can find the child's end
                                // element after an unknown element or an ignored error.
                                int innerDepth = reader.Depth;
                                string innerName = reader.Name;
                                try
                                {
                                    object childValue = null;
                                    long childReferenceID;
                                    switch (DeserializeObject(part, reader, result, item, ref childValue, out childReferenceID, true, childLocalAliases, item == null ? GetItemType(list) : null))
                                    {
                                        case DeserializeResult.Success:
                                            // The child's object is assigned, added to the list
                                            // or, for a ReF_ result, linked for later; read-only
                                            // members are not assigned because they were filled in
                                            // place.
                                            if (childReferenceID == 0)
                                            {
                                                if (item == null)
                                                    AddToList(list, childValue);
                                                else if (item.CanWrite)
                                                    item.SetValue(result, childValue);
                                            }
                                            else
                                            {
                                                if (item == null)
                                                    AddReferenceLink(childReferenceID, list);
                                                else
                                                    AddReferenceLink(childReferenceID, result, item);
                                            }
                                            break;
                                        case DeserializeResult.UnknownElement:
                                            SkipTo(reader, innerDepth, innerName);
                                            break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors in members marked IgnoreDeserializeError skip the
                                    // rest of the child; others are rethrown, wrapped in a
                                    // DeserializeException with the log unless they already are
                                    // one.
                                    if (item != null && item.IgnoreDeserializeError)
                                        SkipTo(reader, innerDepth, innerName);
                                    else
                                    {
                                        if (ex is DeserializeException)
                                            throw;
                                        else
                                            throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                                                string.Format(Localization.Strings.Serializer.Errors.DeserializeError, ex.Message), ex);
                                    }
                                }
                                LogPop();
                            }
                        }
                        break;
                    case XmlNodeType.SignificantWhitespace:
                    // Text content: the null marker sets result to null, ReF_n only reports the
                    // id, and other text creates or updates the object from it. For simple content
                    // reader.Skip then moves onto this element's end element, which is where the
                    // caller expects the reader, and the element is finished.
                    case XmlNodeType.Text:
                        if (IsNull(reader.Value))
                        {
                            result = null;
                        }
                        else if (IsReference(reader.Value, ref resultReferenceId))
                        {
                            // do nothing
                        }
                        else
                        {
                            if (!resultInstanceCreated)
                                CreateObject(reader, parent, attrTypeName, elementName, parentTypeInfoItem, reader.Value, false, _referenceId, ref result, resultType, resultTypeInfo, ref resultInstanceCreated);
                            IC1SerializableObject obj = result as IC1SerializableObject;
                            if (obj != null)
                                obj.Text = reader.Value;
                            DoAfterDeserialize(result);
                            CheckDeserializeProgress(result);
                        }
                        reader.Skip();
                        LogPop();
                        return DeserializeResult.Success;
                    // End of a non-empty element holding child elements: the object is created if
                    // no child did so, then AfterDeserialization runs.
                    case XmlNodeType.EndElement:
                        {
                            CreateObject(reader, parent, attrTypeName, elementName, parentTypeInfoItem, null, false, _referenceId, ref result, resultType, resultTypeInfo, ref resultInstanceCreated);
                            DoAfterDeserialize(result);
                            CheckDeserializeProgress(result);
                            LogPop();
                            return DeserializeResult.Success;
                        }
                    // Comments, processing instructions and other node kinds inside an object
                    // element are rejected.
                    default:
                        throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition, string.Format(Localization.Strings.Serializer.Errors.InvalidContent,
                            GetXmlPosition(reader)));
                }
            }

            LogPop();
            return DeserializeResult.Success;
        }

        /// <summary>
        /// Entry point for one XML document: external resources are not resolved, whitespace
        /// handling is Significant, and the reader moves past the prolog to the root element. The
        /// root is read with allowRecreateObject false, so a passed object is filled rather than
        /// replaced; references are fixed up afterwards and all per-read reference state is cleared
        /// even on failure.
        /// </summary>
        private object DeserializeObject(Part part, XmlTextReader reader, Type type, object obj)
        {
            reader.XmlResolver = null;
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            reader.MoveToContent();
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            try
            {
                long referenceId;
                DeserializeObject(part, reader, null, null, ref obj, out referenceId, false, null, type);
                DeserializeFixupReferences();
            }
            finally
            {
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
                _deserializeReferences = null;
                _referencesLinks = null;
            }
            return obj;
        }

        #endregion

        #endregion

        #region Stream management

        /// <summary>
        /// Writes one .rels document: a Relationship element per link with Id rIdN, Type as the
        /// target part's runtime type full name and Target as the part name. LoadRelationships
        /// resolves Target first relative to the owning part's folder and then as a package path.
        /// </summary>
        private void BuildRelationshipsPart(XmlTextWriter writer, string rootPath, IEnumerable<Relationship> relationships)
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement("Relationships");
            foreach (Relationship r in relationships)
            {
                writer.WriteStartElement("Relationship");
                writer.WriteAttributeString("Id", string.Format("rId{0}", r.Id));
                writer.WriteAttributeString("Type", r.Part.Type.FullName);
                string target = r.Part.Name;
                if (!string.IsNullOrEmpty(rootPath) && target.StartsWith(rootPath))
                {
                    target = Utils.RemoveLeadingSlash(target);
                }
                writer.WriteAttributeString("Target", target);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }

        #endregion

        #region Serialization

        #region Overridden/Virtual Methods

        protected override void InternalSerialize(Stream stream, object o)
        {
            Serialize(stream, o, null);
        }

        protected override object InternalDeserialize(Stream stream, object o, Type type)
        {
            return Deserialize(stream, o, type);
        }

        #endregion

        #region Stream managemet

        /// <summary>
        /// C1d writes the object as one XML document. C1dx creates a zip package: the root part is
        /// written first, and separate-part members create further parts while it is written. Then
        /// _rels/.rels links to the root as rId1, and each part with relationships gets its own
        /// .rels entry. Parts and the zip file are released and reset in finally.
        /// </summary>
        private void Serialize(Stream stream, object o, XmlSerializerNamespaces namespaces)
        {
            switch (Format)
            {
                case C1DocumentFormatEnum.C1d:
                    using (XmlTextWriter writer = CreateXmlWriter(stream))
                    {
                        writer.WriteStartDocument();
                        SerializeObject(writer, o, namespaces);
                        writer.WriteEndDocument();
                        writer.Flush();
                    }
                    break;
                case C1DocumentFormatEnum.C1dx:
                    {
                        // The root type's class-level part name names the root part; with none,
                        // root.xml is used.
                        string rootPart = Utils.RemoveLeadingSlash(_cache.GetTypeInfo(o.GetType()).PartName);
                        if (rootPart == null || rootPart.Length <= 0)
                            rootPart = cDefaultRootPartName;

                        _parts = new Parts();
                        _zipFile = null;
                        try
                        {
                            /// embedded XmlWriter will close FileStream during dispose that is impossible with ZipStream
                            /// => Pass "stream" as second parameter to prevent C1ZipFile from closing stream in his Close() method
                            _zipFile = new C1ZipFile(stream, true);
                            Part rootPartRef = new Part(this, rootPart, o.GetType());
                            _parts.Add(rootPartRef);

                            using (XmlTextWriter writer = CreateXmlWriter(rootPartRef.Stream))
                            {
                                SerializeObject(writer, o, null);
                                writer.Flush();
                            }
                            rootPartRef.CloseStream();

                            // Written after the root part's stream is closed; the package .rels
                            // holds exactly one relationship, which Deserialize requires.
                            using (Stream rootRelStream = _zipFile.Entries.OpenWriter(cPackageRelationshipsPartName, true))
                                using (XmlTextWriter relationshipsWriter = CreateXmlWriter(rootRelStream))
                                    BuildRelationshipsPart(relationshipsWriter, string.Empty, new Relationship[] { 
                                            new Relationship(1, rootPartRef)
                                        });
                                    
                            foreach (Part part in _parts)
                            {
                                if (!part.HasRelationships)
                                    continue;
                                // Example: a part named images/chart.xml gets
                                // images/_rels/chart.xml.rels, which Deserialize maps back to
                                // images/chart.xml.
                                string relPartName = string.Format("{0}/_rels/{1}.rels", Path.GetDirectoryName(part.Name), Path.GetFileName(part.Name));
                                using (Stream stream1 = _zipFile.Entries.OpenWriter(relPartName, true))
                                using (XmlTextWriter relationshipsWriter = CreateXmlWriter(stream1))
                                    BuildRelationshipsPart(relationshipsWriter, part.Path, part.Relationships);
                            }
                        }
                        finally
                        {
                            foreach (object part in _parts)
                            {
                                ((Part)part).Dispose();
                            }
                            _parts = null;
                            if (_zipFile != null)
                            {
                                _zipFile.Close();
                                _zipFile = null;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// FileMode.Create replaces an existing file.
        /// </summary>
        private void Serialize(string fileName, object o, XmlSerializerNamespaces namespaces)
        {
            using (FileStream fsOut = new FileStream(fileName, FileMode.Create))
            {
                Serialize(fsOut, o, namespaces);
            }
        }

        /// <summary>
        /// Every writer goes through Writer, so buffered text reaches the stream on dispose and
        /// XmlTextWriter.BaseStream exposes the part stream; formatting and indentation come from
        /// this serializer.
        /// </summary>
        private XmlTextWriter CreateXmlWriter(Stream stream)
        {
            return new XmlTextWriter(new Writer(stream))
            {
                Formatting = this.Formatting,
                Indentation = this.Indentation
            };
        }

        /// <summary>
        /// Writes the root: reference numbering restarts with the root as id 1, the root element is
        /// named by its alias or encoded type name, and with SerializeRefAttrForRoot it gets ref=1.
        /// Exceptions other than SerializeException are wrapped with the log; the object-to-id map
        /// is cleared in finally.
        /// </summary>
        private void SerializeObject(XmlTextWriter writer, object o, XmlSerializerNamespaces namespaces)
        {
            _nextReferenceId = 1;
            _serializeReferences = new Dictionary<object, long>();
            _serializeReferences.Add(o, _nextReferenceId);

            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            try
            {
                TypeInfoItem ti = new TypeInfoItem();
                ti.DefaultValue = null;
                ti.FieldInfo = null;
                ti.IsAttribute = false;
                ti.Name = null;
                ti.Namespace = null;
                ti.PropertyInfo = null;
                ti.TypeSerialization = C1TypeSerializationEnum.None;
                ti.IsReference = false;
                ti.IsReferenceDest = _serializeRefAttrForRoot;
                string typeName = SerializeGetTypeName(o, C1TypeSerializationEnum.Default);
                SerializeObject(writer, o, typeName, ti, false, null, true);
            }
            catch (SerializeException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SerializeException(_log, string.Format(Localization.Strings.Serializer.Errors.SerializeError, ex.Message), ex);
            }
            finally
            {
                _serializeReferences = null;
                AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
            }
        }

        private void SerializeAttribute(XmlTextWriter writer, TypeInfoItem typeInfoItem, object value)
        {
            SerializeObject(writer, value, typeInfoItem.Name, typeInfoItem, false, null, false);
        }

        private void SerializeElement(XmlTextWriter writer, TypeInfoItem typeInfoItem, object value)
        {
            SerializeObject(writer, value, typeInfoItem.Name, typeInfoItem, false, null, false);
        }

        /// <summary>
        /// Finds the part being written from the writer's stream, writes the value into a new child
        /// part chosen by its runtime kind, links it from the current part and writes the link id
        /// as this member's attribute, for example Image=rId2 for a member named Image whose
        /// relationship got id 2. This must happen while the start tag is open, which MapType
        /// ensures by writing these members before element members.
        /// </summary>
        private void SerializeElementInDifferentPart(XmlTextWriter writer, TypeInfoItem typeInfoItem, object value)
        {
            Part part = _parts.FindByStream(writer.BaseStream);
            Part childPart = PartSerializer.GetSerializer(value).Serialize(this, part, value, typeInfoItem);
            Relationship relationship = part.AddRelationship(childPart);
            writer.WriteAttributeString(typeInfoItem.Name, string.Format("rId{0}", relationship.Id));
        }

        #endregion

        #endregion

        #region Deserialization

        #region Overridden/virtual

        #endregion

        #region Private

        /// <summary>
        /// Reads one member attribute. Checks in order: a Type member takes the decoded type name;
        /// a ReF_ value defers a link; the null marker assigns null; an rId value in C1dx reads the
        /// linked part through the serializer chosen by the member's declared type; anything else
        /// goes through the member's or type's converter, and AfterDeserialization runs on the
        /// converted value.
        /// </summary>
        private void DeserializeAttribute(Part part, XmlTextReader reader, object obj, System.Type type, TypeInfoItem item)
        {
            if (item.ItemType == typeof(Type))
            {
                Type t = Utils.FindType(Utils.DecodeTypeName(reader.Value));
                item.SetValue(obj, t);
                return;
            }

            long referenceId = 0;
            if (IsReference(reader.Value, ref referenceId))
            {
                AddReferenceLink(referenceId, obj, item);
                return;
            }
            if (IsNull(reader.Value))
            {
                item.SetValue(obj, null);
                return;
            }
            Part childPart;
            if (IsRelationship(part, reader.Value, out childPart))
            {
                PartSerializer.GetSerializer(item).Deserialize(this, reader, part, childPart, obj, item);
                return;
            }

            TypeConverter converter = GetTypeConverter(item.ItemType, item);
            if (converter != null)
            {
                try
                {
                    object value = converter.ConvertFromString(this, System.Globalization.CultureInfo.InvariantCulture, reader.Value);
                    DoAfterDeserialize(value);
                    item.SetValue(obj, value);
                }
                catch (Exception ex)
                {
                    if (!item.IgnoreDeserializeError)
                        throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                            string.Format(Localization.Strings.Serializer.Errors.DeserializeAttributeInvokeTypeConverter,
                                reader.Name, obj, type.Name, GetXmlPosition(reader), ex.Message), ex);
                }
            }
            else if (!item.IgnoreDeserializeError)
            {
                // Without a converter the attribute cannot be read; that is an error unless the
                // member ignores deserialization errors.
                throw new DeserializeException(_log, reader.LineNumber, reader.LinePosition,
                    string.Format(Localization.Strings.Serializer.Errors.DeserializeAttributeGetTypeConverter,
                        reader.Name, type.Name, GetXmlPosition(reader)));
            }
        }

        /// <summary>
        /// Parses one .rels entry into relationships. Each needs an Id such as rId4, parsed from
        /// the characters after the first three, and a Target resolved against the parts already
        /// registered: first relative to the current part's folder, then as a full package name. A
        /// missing attribute, a bad id or an unresolved target throws.
        /// </summary>
        private List<Relationship> LoadRelationships(C1ZipEntry entry, Part currentPart)
        {
            using (Stream stream = entry.OpenReader())
            {
                XmlDocument relDocSource = new XmlDocument();
                relDocSource.XmlResolver = null;
                relDocSource.Load(stream);
                List<Relationship> result = new List<Relationship>();
                foreach (XmlNode relNode in relDocSource.SelectNodes("Relationships/Relationship"))
                {
                    XmlAttribute xmlAttr = relNode.Attributes["Id"];
                    if (xmlAttr == null)
                    {
                        throw new DeserializeException(_log, string.Format(Localization.Strings.Serializer.Errors.RelationshipWithoutId, entry.FileName));
                    }
                    int id;
                    if (!int.TryParse(xmlAttr.Value.Substring(3), out id))
                    {
                        throw new DeserializeException(_log, string.Format(Localization.Strings.Serializer.Errors.RelationshipHasInvalidId, entry.FileName));
                    }

                    // At first we try to resolve target part by relative path
                    // Sample of relative path: "document/_rels/provider.rels"; root path = "document"
                    xmlAttr = relNode.Attributes["Target"];
                    if (xmlAttr == null)
                    {
                        throw new DeserializeException(_log, string.Format(Localization.Strings.Serializer.Errors.RelationshipWithoutTarget, entry.FileName));
                    }
                    Part destPart = null;
                    if (currentPart != null)
                    {
                        destPart = _parts.FindByName(Path.GetDirectoryName(currentPart.Name) + "/" + xmlAttr.Value);
                    }
                    if (destPart == null)
                    {
                        destPart = _parts.FindByName(xmlAttr.Value);
                    }
                    if (destPart == null)
                        throw new DeserializeException(_log, string.Format(Localization.Strings.Serializer.Errors.RelationshipCantBeResolved, entry.FileName, xmlAttr.Value));
                    result.Add(new Relationship(id, destPart));
                }
                return result;
            }
        }

        /// <summary>
        /// C1d reads one XML document. C1dx first registers every file entry outside _rels folders
        /// as a part, so relationship targets resolve whatever the entry order, then loads each
        /// .rels entry for its part. The package .rels must exist with exactly one relationship,
        /// whose target is the root part passed to DeserializeObject.
        /// </summary>
        private object Deserialize(Stream stream, object o, Type type)
        {
            switch (Format)
            {
                case C1DocumentFormatEnum.C1d:
                    {
                        XmlTextReader reader = new XmlTextReader(stream);
                        return DeserializeObject(null, reader, type, o);
                    }
                case C1DocumentFormatEnum.C1dx:
                    {

                        C1ZipFile zf = null;
                        try
                        {
                            zf = new C1ZipFile(stream, false);

                            _parts = new Parts();
                            try
                            {
                                foreach (C1ZipEntry entry in zf.Entries)
                                {
                                    if ((entry.Attributes & FileAttributes.Directory) != 0)
                                        continue;

                                    if (entry.FileName.ToLower().Contains("_rels/"))
                                    {
                                        continue;
                                    }

                                    _parts.Add(new Part(entry.FileName, entry));
                                }

                                // load package relationships
                                List<Relationship> packageRelationships = null;
                                foreach (C1ZipEntry entry in zf.Entries)
                                {
                                    if ((entry.Attributes & FileAttributes.Directory) != 0)
                                        continue;

                                    string path = entry.FileName.ToLower();
                                    if (path == cPackageRelationshipsPartName)
                                    {
                                        // root rel part
                                        packageRelationships = LoadRelationships(entry, null);
                                    }
                                    else if (path.Contains(@"/_rels/"))
                                    {
                                        // Maps a rels entry to its part:
                                        // images/_rels/chart.xml.rels gives folder images and file
                                        // chart.xml, so images/chart.xml; a rels entry without a
                                        // matching part throws.
                                        string partName = Path.GetDirectoryName(Path.GetDirectoryName(entry.FileName)) + "/" + Path.GetFileNameWithoutExtension(Path.GetFileName(entry.FileName));
                                        Part part = _parts.FindByName(partName);
                                        if (part == null)
                                        {
                                            throw new ZipStructureException(
                                                string.Format(Localization.Strings.Serializer.Errors.PartForRelationshipsNotFound, partName, entry.FileName), null);
                                        }
                                        part.Relationships = LoadRelationships(entry, part);
                                    }
                                }

                                if (packageRelationships == null)
                                {
                                    throw new ZipStructureException(
                                        string.Format(Localization.Strings.Serializer.Errors.PackageRelationshipsNotFound, cPackageRelationshipsPartName), null);
                                }
                                if (packageRelationships.Count != 1)
                                {
                                    throw new ZipStructureException(
                                        Localization.Strings.Serializer.Errors.PackageCanContainsOnlyOneRelationship, null);
                                }

                                Part rootPartRef = (packageRelationships[0]).Part;

                                using (TemporaryData rootFileData = TemporaryData.Decompress(rootPartRef.ZipEntry))
                                    using (XmlTextReader xmlReader = new XmlTextReader(rootFileData.Stream))
                                    {
                                        return DeserializeObject(rootPartRef, xmlReader, type, o);
                                    }
                            }
                            finally
                            {
                                foreach (object part in _parts)
                                {
                                    ((Part)part).Dispose();
                                }
                            }
                        }
                        finally
                        {
                            if (zf != null)
                                zf.Close();
                        }
                    }
            }
            // Formats other than C1d and C1dx yield null.
            return null;
        }

        #endregion

        #endregion

        #region Misc

        /// <summary>
        /// A converter set through TypeConverterAttribute on the member wins over the type's
        /// converter.
        /// </summary>
        private TypeConverter GetTypeConverter(Type type, TypeInfoItem item)
        {
            if (item != null && item.TypeConverter != null)
                return item.TypeConverter;
            return GetTypeConverter(type);
        }

        /// <summary>
        /// Decides from the document's recorded versions: with a FormatVersion, correction is
        /// needed for assembly major version 3 and a format version below 2.6; otherwise, with
        /// SystemInfo, for an assembly version 3.x below 3.6.20093.53208. Example: assembly 3.x
        /// with format 2.5 needs it, format 2.6 does not; with neither recorded the answer is
        /// false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal bool IsWPFColorCorrectionNeeded
        {
            get
            {
                if (FormatVersion != null)
                {
                    return FormatVersion.AssemblyVersion.Major == 3 && FormatVersion.FormatVersion < s_NoColorCorrectionFormatVersion;
                }
                else if (SystemInfo != null)
                {
                    Version v = new Version(SystemInfo.AssemblyVersion);
                    if (v.Major == 3)
                        return v < s_NoColorCorrectionAssemblyVersion;
                }
                return false;
            }
        }

        private static readonly Version s_NoColorCorrectionFormatVersion = new Version("2.6");
        private static readonly Version s_NoColorCorrectionAssemblyVersion = new Version("3.6.20093.53208");

        [EditorBrowsable(EditorBrowsableState.Never)]
        public Formatting Formatting
        {
            get { return _formatting; }
            set { _formatting = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Indentation
        {
            get { return _indentation; }
            set { _indentation = value; }
        }

        /// <summary>
        /// When set, unknown member attributes are ignored instead of throwing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SkipUknownAttributes
        {
            get { return _skipUnknownAttributes; }
            set { _skipUnknownAttributes = value; }
        }

        /// <summary>
        /// When set, unknown child elements and items of unknown type are skipped instead of
        /// throwing.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SkipUknownElements
        {
            get { return _skipUnknownElements; }
            set { _skipUnknownElements = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool SerializeRefAttrForRoot
        {
            get { return _serializeRefAttrForRoot; }
            set
            {
                _serializeRefAttrForRoot = value;
            }
        }

        #endregion

        #region ITypeDescriptorContext, IServiceProvider

        /// <summary>
        /// Minimal context for type converters: no container, instance, property descriptor or
        /// services.
        /// </summary>
        IContainer ITypeDescriptorContext.Container
        {
            get { return null; }
        }

        object ITypeDescriptorContext.Instance
        {
            get { return null; }
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {
        }

        bool ITypeDescriptorContext.OnComponentChanging()
        {
            return true;
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return null; }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            return null;
        }

        #endregion

        #region IC1SerializeContext

        /// <summary>
        /// Lets a converter that receives this serializer as its context reach it through
        /// IC1SerializeContext.
        /// </summary>
        Serializer IC1SerializeContext.Serializer
        {
            get { return this; }
        }

        #endregion
    }

    #endregion
}
