/*
 * Converts objects to and from flat byte arrays by reflection, walking the public instance fields
 * in the order GetFields() returns them. getByteFromObject packs primitives with getSizeOfByte and
 * recurses into class fields and arrays. Its buffer overload writes the same bytes into a byte
 * array the caller has already sized, at a moving offset. getTableFromByte and getClassFromByte
 * read bytes back into an object that is already built: each field's current value sets the type
 * to read, and each array's current length sets how many elements are read. Both return the index
 * just past the bytes they consumed, and only getTableFromByte reads length-prefixed strings.
 * ByteToStructure uses the interop marshaller instead.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
public static class CMarshal
{
	/// <summary>
	/// Packs every public instance field of obj in GetFields() order and returns the result, or
	/// null when obj is null. Class fields and arrays of classes recurse into this method for each
	/// value or element. Arrays of values go through getByteFromValueArray, and everything else is
	/// packed by getSizeOfByte. The pieces are combined with Util.getMergePacket.
	/// </summary>
	public static byte[] getByteFromObject(object obj)
	{
		byte[] result = null;
		if (obj == null)
		{
			return result;
		}
		
		foreach (FieldInfo fieldInfo in obj.GetType().GetFields())
		{
			// Static fields are skipped, so only per-instance data is packed.
			if (fieldInfo != null && fieldInfo.IsStatic == false)
			{
				byte[] sub = null;
				if (fieldInfo.FieldType.IsArray)
				{
					// The element type picks the path: class elements are packed whole, one after
					// another by index, while value elements are packed one primitive at a time.
					if (fieldInfo.FieldType.GetElementType().IsClass)
					{
						// 클래스를 가진 배열
						System.Array field = (System.Array)fieldInfo.GetValue(obj);
						for (int i = 0; i < field.Length; ++ i)
						{
							byte[] ini = getByteFromObject(field.GetValue(i));
							sub = Util.getMergePacket(sub, ini);
						}
					}
					else
					{
						sub = getByteFromValueArray((System.Array)fieldInfo.GetValue(obj));
					}
				}
				else if (fieldInfo.FieldType.IsClass)
				{
					// 클래스면
					byte[] ini = getByteFromObject(fieldInfo.GetValue(obj));
					sub = Util.getMergePacket(sub, ini);
				}
				else
				{
					// 일반적인 메모리 참조라면
					// 먼저 사이즈를 맞춰준다.
					sub = getSizeOfByte(fieldInfo.GetValue(obj));
					
				}
				// The first field's bytes become the result directly, and each later field's bytes
				// are combined with it through Util.getMergePacket.
				if (result == null)
				{
					result = sub;
				}
				else
				{
					result = Util.getMergePacket(result, sub);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The elements of an array of values, packed in order. Only rank 1 and 2 arrays are packed;
	/// any higher rank gives null.
	/// </summary>
	static byte[] getByteFromValueArray(System.Array field)
	{
		byte[] sub = null;
		if (field.Rank == 1)
		{
			for (int i = 0; i < field.Length; ++ i)
			{
				byte[] ini = getSizeOfByte(field.GetValue(i));
				sub = Util.getMergePacket(sub, ini);
			}
		}
        else if (field.Rank == 2)
        {
            // A rank 2 array is walked with the second index changing fastest, so a 2x3 array
            // packs [0,0], [0,1], [0,2], [1,0] and so on; getClassFromByte reads it back in the
            // same order.
            int wight = field.GetLength(0);
            int height = field.GetLength(1);

            for (int i = 0; i < wight; ++i)
            {
                for (int j = 0; j < height; ++ j)
                {
                    byte[] ini = getSizeOfByte(field.GetValue(i, j));
                    sub = Util.getMergePacket(sub, ini);
                }
            }
        }
		return sub;
	}

	/// <summary>
	/// Builds each field's bytes the same way as the returning overload, then copies them into
	/// byteValue at offset and advances offset by their length. obj must not be null, because its
	/// type is read at once.
	/// </summary>
	public static void getByteFromObject(object obj, byte[] byteValue, ref int offset)
	{
		foreach (FieldInfo fieldInfo in obj.GetType().GetFields())
		{
			if (fieldInfo != null && fieldInfo.IsStatic == false)
			{
				byte[] sub = null;
				if (fieldInfo.FieldType.IsArray)
				{
					if (fieldInfo.FieldType.GetElementType().IsClass)
					{
						// 클래스를 가진 배열
						System.Array field = (System.Array)fieldInfo.GetValue(obj);
						for (int i = 0; i < field.Length; ++ i)
						{
							byte[] ini = getByteFromObject(field.GetValue(i));
							sub = Util.getMergePacket(sub, ini);
						}
					}
					else
					{
						sub = getByteFromValueArray((System.Array)fieldInfo.GetValue(obj));
					}
				}
				else if (fieldInfo.FieldType.IsClass)
				{
					// 클래스면
					byte[] ini = getByteFromObject(fieldInfo.GetValue(obj));
					sub = Util.getMergePacket(sub, ini);
				}
				else
				{
					// 일반적인 메모리 참조라면
					// 먼저 사이즈를 맞춰준다.
					sub = getSizeOfByte(fieldInfo.GetValue(obj));
					
				}
				// A field that produced no bytes is skipped and leaves offset unchanged.
				if (sub == null)
				{
					continue;
				}
				int nSize = sub.Length;
				// Bytes are copied only when they fit between offset and the end of byteValue;
				// otherwise they are not written and offset stays where it was. Example: with a
				// 6-byte buffer and offset 4, a 2-byte short is written and offset becomes 6, but
				// a 4-byte int is not written.
				if (byteValue != null && byteValue.Length >= nSize + offset)
				{
					System.Buffer.BlockCopy(sub, 0, byteValue, offset, nSize);
					offset += nSize;
				}
			}
		}
	}


	
	/// <summary>
	/// Fills obj's public instance fields from pack, starting at nStartindex, and returns the index
	/// just past the last byte read. Arrays are not resized, and class-typed fields and elements
	/// are filled in place, so obj must be fully built beforehand. A null obj reads nothing and
	/// returns nStartindex.
	/// </summary>
	static public int getTableFromByte(object obj, byte[] pack, int nStartindex)
	{
		int nStart = 0;

		nStart = nStartindex;

		if(obj != null)
		{
			foreach (FieldInfo fieldInfo in obj.GetType().GetFields())
			{
				if (fieldInfo != null && fieldInfo.IsStatic == false)
				{
					object value = fieldInfo.GetValue(obj);
					if (fieldInfo.FieldType.IsArray)
					{
						System.Array field = (System.Array)value;
						if (fieldInfo.FieldType.GetElementType().IsClass)
						{
							// 클래스를 가진 배열
							// 스트링이면
							if (fieldInfo.FieldType.GetElementType().Name == "String")
							{
								for (int i = 0; i < field.Length; ++ i)
								{
									// A string is stored as a 4-byte Int32 byte count followed by
									// that many bytes, decoded with StringMng.ByteToString.
									// Example: in a 10-byte pack at nStart 0 holding a count of 6,
									// nStart moves to 4, the check 6 ≤ 10 − 4 passes, and nStart
									// ends at 10.
									int size = System.BitConverter.ToInt32(pack , nStart);
									nStart += sizeof(Int32);
									// A negative count, or one longer than the bytes left, throws
									// ArgumentOutOfRangeException before anything is copied.
									if (size < 0 || size > pack.Length - nStart)
									{
										throw new ArgumentOutOfRangeException("pack");
									}
									byte[] temp = new byte[size];
									System.Array.Copy(pack, nStart, temp, 0, size);
									nStart += size;
									string sStr = StringMng.ByteToString(temp);
									field.SetValue(sStr, i);
								}
							}
							else
							{
								for (int i = 0; i < field.Length; ++ i)
								{
									nStart = getTableFromByte(field.GetValue(i), pack, nStart);
								}
							}
						}
						else
						{
							for (int i = 0; i < field.Length; ++ i)
							{
								// Each element's current boxed value only chooses the type to
								// read; getSizeOfObject returns the new value and advances nStart.
								field.SetValue(getSizeOfObject(field.GetValue(i), pack, ref nStart), i);
							}
						}
						fieldInfo.SetValue(obj, field);
					}
					else if (fieldInfo.FieldType.IsClass)
					{
						// 클래스면
						if (fieldInfo.FieldType.Name == "String")
						{
							int size = System.BitConverter.ToInt32(pack , nStart);
							nStart += sizeof(Int32);
							if (size < 0 || size > pack.Length - nStart)
							{
								throw new ArgumentOutOfRangeException("pack");
							}
							byte[] temp = new byte[size];
							System.Array.Copy(pack, nStart, temp, 0, size);
							nStart += size;
							string sStr = StringMng.ByteToString(temp);
							fieldInfo.SetValue(obj, sStr);
						}
						else
						{
							nStart = getTableFromByte(value, pack, nStart);
						}
					}
					else
					{
						// 일반적인 메모리 참조라면
						fieldInfo.SetValue(obj, getSizeOfObject(fieldInfo.GetValue(obj), pack, ref nStart));
					}
				}
			}
		}
		return nStart;
	}

	/// <summary>
	/// Follows the same reading walk as getTableFromByte but has no string case. It handles arrays
	/// of classes of rank 1 to 3 and arrays of values of rank 1 and 2. finalIndex is passed through
	/// every recursive call, so each nested object continues where the previous one stopped, and
	/// the final value is returned.
	/// </summary>
	static public int getClassFromByte(object obj, byte[] pack, int startIndex)
	{
		int finalIndex = startIndex;
		
		if(obj != null)
		{
            FieldInfo[] aFieldInfo = obj.GetType().GetFields();
            int n = aFieldInfo.Length;
            for (int fieldIndex = 0; fieldIndex < n; ++fieldIndex)
            {
                FieldInfo fieldInfo = aFieldInfo[fieldIndex];
				if (fieldInfo != null && fieldInfo.IsStatic == false)
				{
					object value = fieldInfo.GetValue(obj);
					if (fieldInfo.FieldType.IsArray)
					{
						if (fieldInfo.FieldType.GetElementType().IsClass)
						{
							System.Array field = (System.Array)value;
							// An array of classes of any other rank is left untouched and consumes
							// no bytes.
							int dim = field.Rank;
							if (dim == 1)
							{
								for (int i = 0; i < field.Length; ++i)
								{
									finalIndex = getClassFromByte(field.GetValue(i), pack, finalIndex);
								}
							}
							else if (dim == 2)
							{
								int wight = field.GetLength(0);
								int height = field.GetLength(1);

								for (int i = 0; i < wight; ++i)
								{
									for (int j = 0; j < height; ++j)
									{
										finalIndex = getClassFromByte(field.GetValue(i, j), pack, finalIndex);
									}
								}
							}
							else if (dim == 3)
							{
								int wight = field.GetLength(0);
								int height = field.GetLength(1);
								int length = field.GetLength(2);

								for (int i = 0; i < wight; ++i)
								{
									for (int j = 0; j < height; ++j)
									{
										for (int k = 0; k < length; ++k)
										{
											finalIndex = getClassFromByte(field.GetValue(i, j, k), pack, finalIndex);
										}
									}
								}
							}

							fieldInfo.SetValue(obj, field);
						}
						else
						{
							System.Array field = (System.Array)value;
							if (field.Rank == 1)
							{
								for (int i = 0; i < field.Length; ++ i)
								{
									field.SetValue(getSizeOfObject(field.GetValue(i), pack, ref finalIndex), i);
								}
							}
							else if (field.Rank == 2)
							{
                                int wight = field.GetLength(0);
                                int height = field.GetLength(1);

                                for (int i = 0; i < wight; ++ i)
                                {
                                    for (int j = 0; j < height; ++ j)
                                    {
                                        field.SetValue(getSizeOfObject(field.GetValue(i,j), pack, ref finalIndex), i, j);
                                    }
                                }
                            }
							fieldInfo.SetValue(obj, field);
						}
						
					}
					else if (fieldInfo.FieldType.IsClass)
					{
						finalIndex = getClassFromByte(value, pack, finalIndex);
					}
					else
					{
						// 일반적인 메모리 참조라면
						fieldInfo.SetValue(obj, getSizeOfObject(fieldInfo.GetValue(obj), pack, ref finalIndex));
					}
				}
			}
		}
		return finalIndex;
	}
	
	/// <summary>
	/// Marshals data into a new instance of type through unmanaged memory. The byte count must
	/// equal Marshal.SizeOf(type) exactly, or null is returned. For a struct of two ints that size
	/// is 8, so a 7-byte array gives null.
	/// </summary>
	public static object ByteToStructure(byte[] data, Type type)
	{
		if (Marshal.SizeOf(type) != data.Length)
		{
			return null;
		}
		// The bytes go into an HGlobal block because PtrToStructure reads from a pointer; the
		// block is freed right after the instance is built.
		IntPtr buffer = Marshal.AllocHGlobal(data.Length);
		Marshal.Copy(data, 0, buffer, data.Length);
		object result = Marshal.PtrToStructure(buffer, type);
		Marshal.FreeHGlobal(buffer);
		
		// A second size check on the produced object returns null if its size differs from the
		// input length.
		if (Marshal.SizeOf(result) != data.Length)
		{
			return null;
		}
		return result;
	}
	
	/// <summary>
	/// Packs one primitive into its BitConverter bytes, which follow the machine's byte order;
	/// getSizeOfObject reads them back the same way. Sizes are 1 for Byte, SByte, Char and Boolean,
	/// 2 for the 16-bit types, 4 for Int32, UInt32 and Single, and 8 for the 64-bit types and
	/// Double. Any other type code, such as Decimal or String, returns null, and a null obj throws
	/// because its type is read first.
	/// </summary>
	public static byte [] getSizeOfByte(object obj)
	{
		byte [] pack = null;
		
		switch (Type.GetTypeCode(obj.GetType()))
		{
		case TypeCode.Int32:	// int
			pack = BitConverter.GetBytes((Int32)obj);
			break;
		case TypeCode.UInt32:	//Unit
			pack = BitConverter.GetBytes((UInt32)obj);
			break;
		case TypeCode.Int16:	// short
			pack = BitConverter.GetBytes((Int16)obj);
			break;
		case TypeCode.UInt16:
			pack = BitConverter.GetBytes((UInt16)obj);
			break;
		case TypeCode.SByte:	// sbyte
			pack = new byte[1];
			sbyte tempsByte = (sbyte)obj;
			pack[0] = (byte)tempsByte;
			break;
		case TypeCode.Byte:		// unsinged byte
            
			pack = new byte[1];
			pack[0] = (byte)obj;
            break;
		case TypeCode.Char:		// char
			pack = new byte[1];
			// Only the first of the two bytes BitConverter gives for a char is kept, so a char
			// takes one byte.
			pack[0] = BitConverter.GetBytes((char)obj)[0];
			break;
		case TypeCode.Boolean:	// boolean
			pack = BitConverter.GetBytes((bool)obj);
			break;
		case TypeCode.Int64:	// long
			pack = BitConverter.GetBytes((Int64)obj);
			break;
		case TypeCode.UInt64:	// unsigned long
			pack = BitConverter.GetBytes((UInt64)obj);
			break;
		case TypeCode.Single:	// float
			pack = BitConverter.GetBytes((float)obj);
			break;
		case TypeCode.Double:	// double
			pack = BitConverter.GetBytes((double)obj);
			break;
		}
		
		return pack;
	}
	
	/// <summary>
	/// Reads one primitive from byteValue at index and advances index by its size. obj's runtime
	/// type picks the case and its value is ignored, so obj must not be null. A type not listed
	/// returns null and leaves index unchanged.
	/// </summary>
	public static object getSizeOfObject(object obj, byte [] byteValue, ref int index)
	{
		object pack = null;
		switch (Type.GetTypeCode(obj.GetType()))
		{
		case TypeCode.Int32:	// int
			pack = BitConverter.ToInt32(byteValue, index);
			index += sizeof(Int32);
			break;
		case TypeCode.UInt32:	//Unit
			pack =BitConverter.ToUInt32(byteValue, index);
			index += sizeof(UInt32);
			break;
		case TypeCode.Int16:	// short
			pack =BitConverter.ToInt16(byteValue, index);
			index += sizeof(Int16);
			break;
		case TypeCode.UInt16:
			pack =BitConverter.ToUInt16(byteValue, index);
			index += sizeof(UInt16);
			break;
		case TypeCode.SByte:	// Byte, Sbyte
			pack = (sbyte)byteValue[index];
			index += sizeof(sbyte);
			break;
		case TypeCode.Byte:		// unsinged byte
			pack = byteValue[index];
			index += sizeof(byte);
            break;
		case TypeCode.Char:		// char
			// A char is one byte in the data, matching getSizeOfByte, and Convert.ToChar widens
			// that byte to a char.
			pack = Convert.ToChar(byteValue[index]);
			index += sizeof(byte);
			break;
		case TypeCode.Boolean:	// boolean
			pack = BitConverter.ToBoolean(byteValue, index);
			index += sizeof(bool);
			break;
		case TypeCode.Int64:	// long
			pack = (long)BitConverter.ToInt64(byteValue, index);
			index += sizeof(Int64);
			break;
		case TypeCode.UInt64:	// unsigned long
			pack = (ulong)BitConverter.ToUInt64(byteValue, index);
			index += sizeof(UInt64);
			break;
		case TypeCode.Single:	// float
			pack = (float)BitConverter.ToSingle(byteValue, index);
			index += sizeof(float);
			break;
		case TypeCode.Double:	// double
			pack = BitConverter.ToDouble(byteValue, index);
			index += sizeof(double);
			break;
		}
		
		return pack;
	}
	
	/// <summary>
	/// Returns the byte width for each listed type: 4 for Int32, UInt32 and Single, 2 for Int16 and
	/// UInt16, 1 for Boolean, Char and Byte, and 8 for Int64 and Double. SByte, UInt64 and any
	/// other type give 0.
	/// </summary>
	public static int getTypeOfSize(object obj)
	{
		int nSize = 0;

		switch (Type.GetTypeCode(obj.GetType()))
		{
		case TypeCode.Int32:	// int
		case TypeCode.UInt32:	//Unit
		case TypeCode.Single:	// float
			nSize = sizeof(Int32);
			break;
		case TypeCode.Int16:	// short
		case TypeCode.UInt16:
			nSize = sizeof(UInt16);
			break;
		case TypeCode.Boolean:
		case TypeCode.Char:		// char
        case TypeCode.Byte:
            nSize = sizeof(byte);
			break;
		case TypeCode.Int64:	// long
		case TypeCode.Double:	// double
			nSize = sizeof(Int64);
			break;
		}

		return nSize;
	}
}
