/*
 * Wraps a MemoryStream with a BinaryWriter or a BinaryReader, depending on which constructor is
 * used: the empty one writes into a growing stream, and the byte-array one reads existing bytes.
 * Values are stored back to back with no tags, so Deserialize calls must match the Serialize calls
 * in the same order and types. Vector3 and Quaternion go out as three or four floats in x, y, z, w
 * order.
 */
using System.IO;
using UnityEngine;

public class ByteStream
{
	/// <summary>
	/// This is only the starting capacity; the MemoryStream grows as more bytes are written.
	/// </summary>
	const int kDefaultMemoryStreamSize = 256;
	
	MemoryStream ms;
	BinaryWriter bw;
	BinaryReader br;
	
	public ByteStream()
	{
		ms = new MemoryStream(kDefaultMemoryStreamSize);
		bw = new BinaryWriter(ms);
	}
	
	/// <summary>
	/// Only a reader is created here, so an instance built from bytes is for Deserialize calls
	/// only.
	/// </summary>
	public ByteStream(byte[] bytes) 
	{		
        ms = new MemoryStream(bytes);
        br = new BinaryReader(ms);
	}
	public byte[] Bytes
	{
		get
		{				
			// ToArray copies just the bytes written, not the spare capacity of the buffer.
			return ms.ToArray();
		}
	}
	
	// Write
	public void Serialize(float a)
	{
		bw.Write(a);
	}

	public void Deserialize(ref float a)
	{
		a = br.ReadSingle();
	}
	
	public void Serialize(bool a)
	{
		bw.Write(a);
	}

	public void Deserialize(ref bool a)
	{
		a = br.ReadBoolean();
	}
    
    public void Serialize(int a)
    {
        bw.Write(a);
    }

    public void Deserialize(ref int a)
    {
        a = br.ReadInt32();
    }
	
	public void Serialize(Vector3 a)
	{
		bw.Write(a.x);
		bw.Write(a.y);
		bw.Write(a.z);
	}
	
	public void Deserialize(ref Vector3 a)
	{
		// Fields are read in the same x, y, z order they were written, into the caller's variable
		// through ref.
		a.x = br.ReadSingle();
		a.y = br.ReadSingle();
		a.z = br.ReadSingle();
	}
	
	public void Serialize(Quaternion a)
	{
		bw.Write(a.x);
		bw.Write(a.y);
		bw.Write(a.z);
		bw.Write(a.w);
	}

	public void Deserialize(ref Quaternion a )
	{
		a.x = br.ReadSingle();
		a.y = br.ReadSingle();
		a.z = br.ReadSingle();
		a.w = br.ReadSingle();
	}

	public void Serialize(string a)
	{
		// BinaryWriter prefixes the string with its length, which ReadString uses to know where
		// the string ends.
		bw.Write(a);
	}

	public void Deserialize(ref string a)
	{
		a = br.ReadString();
	}
}
