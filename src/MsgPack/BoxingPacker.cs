/*
 * Serializes boxed .NET values into MessagePack and reads them back as plain object graphs. Both
 * directions are recursive. Pack walks an object and writes each nested value through a single
 * MsgPackWriter. Unpack pulls one value per call from a MsgPackReader and recurses into arrays and
 * maps. The byte-array and stream overloads only wrap the data in a stream and reader or writer
 * before entering these private recursive methods, so no state is kept between calls.
 */
#pragma warning disable 1591
namespace MsgPack
{
    using System;
    using System.Reflection;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;

	public class BoxingPacker
    {
		/// <summary>
		/// Open generic KeyValuePair&lt;,&gt; definition, cached once, so that arrays of any
		/// KeyValuePair&lt;K,V&gt; can be recognised by comparing generic definitions.
		/// </summary>
		private static Type KeyValuePairDefinitionType;
		
        static BoxingPacker()
        {
			KeyValuePairDefinitionType = typeof(KeyValuePair<,>).GetGenericTypeDefinition();
        }

        public BoxingPacker()
        {
        }
        
        public void Pack(Stream strm, object o)
        {
            // The writer wraps the caller's stream, and every nested value packed below goes
            // through this same writer.
            var writer = new MsgPackWriter(strm);
            this.Pack(writer, o);
        }

        public byte[] Pack(object o)
        {
            // Packs into an in-memory stream, and ToArray copies out exactly the bytes written.
            using(var m = new MemoryStream())
            {
                this.Pack(m, o);
                return m.ToArray();
            }
        }
        
        /// <summary>
        /// Order of the checks matters: null first, then primitives, string, byte[], dictionaries,
        /// and arrays last. A byte[] is therefore written as raw bytes rather than as an array of
        /// numbers.
        /// </summary>
        private void Pack(MsgPackWriter writer, object o)
        {
            if (o == null)
            {
                writer.WriteNil();
                return;
            }

            var objectType = o.GetType();

            // IsPrimitive also covers char, IntPtr and UIntPtr, which match no branch below and
            // reach the NotSupportedException.
            if (objectType.IsPrimitive)
            {
                if (objectType.Equals(typeof(int)))
                {
                    writer.Write((int)o);
                }

                else if (objectType.Equals(typeof(uint)))
                {
                    writer.Write((uint)o);
                }

                else if (objectType.Equals(typeof(float)))
                {
                    writer.Write((float)o);
                }

                else if (objectType.Equals(typeof(double)))
                {
                    writer.Write((double)o);
                }

                else if (objectType.Equals(typeof(long)))
                {
                    writer.Write((long)o);
                }

                else if (objectType.Equals(typeof(ulong)))
                {
                    writer.Write((ulong)o);
                }

                else if (objectType.Equals(typeof(bool)))
                {
                    writer.Write((bool)o);
                }

                else if (objectType.Equals(typeof(byte)))
                {
                    writer.Write((byte)o);
                }

                else if (objectType.Equals(typeof(sbyte)))
                {
                    writer.Write((sbyte)o);
                }

                else if (objectType.Equals(typeof(short)))
                {
                    writer.Write((short)o);
                }

                else if (objectType.Equals(typeof(ushort)))
                {
                    writer.Write((ushort)o);
                }

                else
                {
                    throw new NotSupportedException();
                }
            }
            
            else if (objectType.Equals(typeof(string)))
            {
                writer.Write((string)o);
            }
            
            else if (objectType.Equals(typeof(byte[])))
            {
                writer.Write((byte[])o);
            }
            
            else if (o is IDictionary)
            {
                var dict = (IDictionary)o;
                writer.WriteMapHeader(dict.Count);
                foreach (DictionaryEntry item in dict)
                {
                    this.Pack(writer, item.Key);
                    this.Pack(writer, item.Value);
                }
            }
            
            else if (objectType.IsArray)
            {
                var array = (Array)o;
                
                var elem = objectType.GetElementType();
                // An array of KeyValuePair<K,V> is written as a map rather than an array. Key and
                // Value are read by reflection, so a KeyValuePair<string,int>[2] yields a map
                // header of 2 and then four packed values.
                if (elem.IsGenericType && elem.GetGenericTypeDefinition().Equals(KeyValuePairDefinitionType))
                {
                    var kp = elem.GetProperty("Key");
                    var vp = elem.GetProperty("Value");
                    writer.WriteMapHeader(array.Length);
                    for (var i = 0U; i < array.Length; i++)
                    {
                        var item = array.GetValue(i);
                        this.Pack(writer, kp.GetValue(item, null));
                        this.Pack(writer, vp.GetValue(item, null));
                    }
                }

                else
                {
                    // Other arrays become a MessagePack array, and each element is boxed by
                    // GetValue and packed recursively.
                    writer.WriteArrayHeader(array.Length);
                    for (var i = 0U; i < array.Length; i++)
                    {
                        this.Pack(writer, array.GetValue(i));
                    }
                }
            }

            else
            {
                // Any other type, such as a List<T>, an enum or a decimal, is rejected.
                throw new NotSupportedException();
            }
        }
        
		public object Unpack(Stream strm)
		{
			var reader = new MsgPackReader(strm);
			return this.Unpack(reader);
		}

		public object Unpack(byte[] buf, int offset, int size)
		{
			// The MemoryStream reads only the given slice of buf, so bytes outside
			// offset..offset+size are never consumed.
			using (var m = new MemoryStream(buf, offset, size))
			{
				return this.Unpack(m);
			}
		}

		public object Unpack(byte[] buf)
		{
			return this.Unpack(buf, 0, buf.Length);
		}

		/// <summary>
		/// Each call consumes exactly one value. A false return from Read, such as at end of
		/// stream, becomes a FormatException.
		/// </summary>
		private object Unpack(MsgPackReader reader)
		{
            if (reader.Read() == false)
                throw new FormatException();

			switch (reader.Type)
			{
			case TypePrefixes.UInt8:
			case TypePrefixes.UInt16:
			case TypePrefixes.UInt32: {
                // Fixnums, whether positive or negative, are returned through the signed accessor.
                return reader.ValueUnsigned;
            }
                
            case TypePrefixes.UInt64: {
                return reader.ValueUnsigned64;
            }
                
            case TypePrefixes.Int8:
			case TypePrefixes.Int16:
			case TypePrefixes.Int32:
            case TypePrefixes.NegativeFixNum:
            case TypePrefixes.PositiveFixNum: {
                return reader.ValueSigned;
            }
                
            case TypePrefixes.Int64: {
                return reader.ValueSigned64;
            }

            case TypePrefixes.True: {
                return true;
            }
                
            case TypePrefixes.False: {
                return false;
            }
                
            case TypePrefixes.Float: {
                return reader.ValueFloat;
            }
                
            case TypePrefixes.Double: {
                return reader.ValueDouble;
            }

            case TypePrefixes.Nil: {
                return null;
            }

            case TypePrefixes.Raw8:
			case TypePrefixes.Raw16:
            case TypePrefixes.Raw32:
            case TypePrefixes.FixRaw: {
                    // Raw payloads are always returned as byte arrays, never as strings. The
                    // length is cast to int before allocation.
                    var array = new byte[(int)reader.Length];
                    reader.ReadValueRaw(array, 0, array.Length);
					return array;
                }

			case TypePrefixes.Array16:
            case TypePrefixes.Array32:
            case TypePrefixes.FixArray: {
					// Arrays come back as object[] whatever element type was packed.
					var array = new object[(int)reader.Length];
					for(var i = 0; i < array.Length; i++)
					{
						array[i] = this.Unpack(reader);
					}
					return array;
				}

			case TypePrefixes.Map16:
            case TypePrefixes.Map32:
            case TypePrefixes.FixMap: {
                    // Maps come back as Dictionary<object,object> with capacity preset to the
                    // entry count. A duplicate key makes Add throw, and so does a nil key.
                    var dict = new Dictionary<object, object>((int)reader.Length);
                    var count = (int)reader.Length;
                    for(var i = 0; i < count; i++)
					{
						var key = this.Unpack(reader);
						var val = this.Unpack(reader);
						dict.Add(key, val);
					}
					return dict;
				}
            
            default: {
                    throw new FormatException();
                }
			}
		}
    }
}
