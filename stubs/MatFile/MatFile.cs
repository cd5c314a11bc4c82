// Stand-in for the MAT-file library that MatlabWriter (ELROTIA.Plugins.Output.Matlab) writes .mat files with (MatFileWriter, MLArray, MLChar,
// MLDouble; no registry serves it). Only the members MatlabWriter calls, written from its calls. It writes
// real MAT-file level 5 files (MathWorks, "MAT-File Format"): a 128-byte header, then one miMATRIX element
// per array (array flags, dimensions, name, real part), each element padded to 8 bytes, little-endian;
// with compression each miMATRIX element is wrapped in an miCOMPRESSED element holding its zlib stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>A named MATLAB array: class, flag bits, dimensions (rows, columns, ...).</summary>
public abstract class MLArray
{
    /// <summary>MATLAB array classes (the low byte of the array flags).</summary>
    public const int mxCHAR_CLASS = 4, mxDOUBLE_CLASS = 6;

    private readonly string name;
    private readonly int[] dims;
    private readonly int type;
    private readonly int attributes;

    protected MLArray(string name, int[] dims, int type, int attributes)
    {
        this.name = name;
        this.dims = (int[])dims.Clone();
        this.type = type;
        this.attributes = attributes;
    }

    public string Name { get { return name; } }
    public int[] Dimensions { get { return (int[])dims.Clone(); } }

    /// <summary>Number of elements: the product of the dimensions.</summary>
    public int Size
    {
        get
        {
            int n = 1;
            foreach (int d in dims) n *= d;
            return n;
        }
    }

    /// <summary>
    /// Array flags word: the class in the low byte; of the attributes only the flag bits (complex
    /// 0x0800, global 0x0400, logical 0x0200) are kept.
    /// </summary>
    internal int Flags { get { return (type & 0xFF) | (attributes & 0x0E00); } }

    /// <summary>Writes the real part as one data element, elements in column-major order.</summary>
    internal abstract void WriteRealPart(BinaryWriter w);
}

/// <summary>A char array; SetChar takes the position in column-major order (down the first column first).</summary>
public class MLChar : MLArray
{
    private readonly char[] chars;

    public MLChar(string name, int[] dims, int type, int attributes) : base(name, dims, type, attributes)
    {
        chars = new char[Size];
    }

    public void SetChar(char ch, int index)
    {
        chars[index] = ch;
    }

    /// <summary>Characters as miUINT16 (UTF-16 code units).</summary>
    internal override void WriteRealPart(BinaryWriter w)
    {
        MatFileWriter.WriteTag(w, MatFileWriter.miUINT16, chars.Length * 2);
        foreach (char c in chars) w.Write((ushort)c);
        MatFileWriter.Pad(w, chars.Length * 2);
    }
}

/// <summary>A real double matrix made from rows (each inner array is one row).</summary>
public class MLDouble : MLArray
{
    private readonly double[] values;

    public MLDouble(string name, double[][] vals)
        : base(name, new int[] { vals.Length, vals.Length > 0 ? vals[0].Length : 0 }, mxDOUBLE_CLASS, 0)
    {
        int rows = vals.Length, cols = rows > 0 ? vals[0].Length : 0;
        values = new double[rows * cols];
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < cols; c++)
                values[c * rows + r] = vals[r][c];
    }

    internal override void WriteRealPart(BinaryWriter w)
    {
        MatFileWriter.WriteTag(w, MatFileWriter.miDOUBLE, values.Length * 8);
        foreach (double v in values) w.Write(v);
    }
}

/// <summary>Writes the arrays to a level 5 MAT-file when constructed.</summary>
public class MatFileWriter
{
    internal const int miINT8 = 1, miUINT16 = 4, miINT32 = 5, miUINT32 = 6, miDOUBLE = 9, miMATRIX = 14, miCOMPRESSED = 15;

    public MatFileWriter(string fileName, ICollection<MLArray> data, bool compress)
    {
        using (BinaryWriter w = new BinaryWriter(File.Create(fileName)))
        {
            string text = "MATLAB 5.0 MAT-file, Platform: " + Environment.OSVersion.Platform + ", Created on: "
                + DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture);
            w.Write(Encoding.ASCII.GetBytes(text.PadRight(116).Substring(0, 116)));
            w.Write(new byte[8]);               // no subsystem data
            w.Write((short)0x0100);             // version
            w.Write(Encoding.ASCII.GetBytes("IM")); // "MI" read as a little-endian 16-bit value

            foreach (MLArray array in data)
            {
                byte[] element = MatrixElement(array);
                if (compress)
                {
                    byte[] z = Zlib(element);
                    WriteTag(w, miCOMPRESSED, z.Length);
                    w.Write(z);
                }
                else
                    w.Write(element);
            }
        }
    }

    private static byte[] MatrixElement(MLArray array)
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        WriteTag(w, miUINT32, 8);
        w.Write(array.Flags);
        w.Write(0);
        int[] dims = array.Dimensions;
        WriteTag(w, miINT32, dims.Length * 4);
        foreach (int d in dims) w.Write(d);
        Pad(w, dims.Length * 4);
        byte[] name = Encoding.ASCII.GetBytes(array.Name);
        WriteTag(w, miINT8, name.Length);
        w.Write(name);
        Pad(w, name.Length);
        array.WriteRealPart(w);
        w.Flush();

        MemoryStream element = new MemoryStream();
        BinaryWriter e = new BinaryWriter(element);
        WriteTag(e, miMATRIX, (int)body.Length);
        e.Write(body.ToArray());
        e.Flush();
        return element.ToArray();
    }

    internal static void WriteTag(BinaryWriter w, int type, int bytes)
    {
        w.Write(type);
        w.Write(bytes);
    }

    internal static void Pad(BinaryWriter w, int bytes)
    {
        for (int i = bytes; i % 8 != 0; i++) w.Write((byte)0);
    }

    /// <summary>A zlib stream (RFC 1950): header, deflate data, Adler-32 of the input.</summary>
    private static byte[] Zlib(byte[] data)
    {
        MemoryStream ms = new MemoryStream();
        ms.WriteByte(0x78);
        ms.WriteByte(0x9C);
        using (DeflateStream d = new DeflateStream(ms, CompressionMode.Compress, true))
            d.Write(data, 0, data.Length);
        uint a = 1, b = 0;
        foreach (byte x in data)
        {
            a = (a + x) % 65521;
            b = (b + a) % 65521;
        }
        uint adler = (b << 16) | a;
        ms.WriteByte((byte)(adler >> 24));
        ms.WriteByte((byte)(adler >> 16));
        ms.WriteByte((byte)(adler >> 8));
        ms.WriteByte((byte)adler);
        return ms.ToArray();
    }
}
