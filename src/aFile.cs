/**
 * @file aFile.cs
 * @brief aFile handling.
 */

using System;
using System.IO;
using UnityEngine;

/**
 * @class aFile
 * @brief aFile Packing Information.
 */
public class aFile
{
    /// <summary>
    /// 文件ID
    /// </summary>
    public int Id;
    /// <summary>
    /// 所属版本
    /// </summary>
    public short VersionId;
    /// <summary>
    /// 所属组
    /// </summary>
    public short GroupId;
    /// <summary>
    /// 文件版本
    /// </summary>
    public int Version;
    /// <summary>
    /// 构建类型
    /// </summary>
    public aBuildType BuildType;
    /// <summary>
    /// 文件名
    /// </summary>
    public string FileName;
    /// <summary>
    /// 唯一ID
    /// </summary>
    public string UUID;
    /// <summary>
    /// 压缩后文件大小
    /// </summary>
    public int PackedSize;
    /// <summary>
    /// 压缩前文件大小
    /// </summary>
    public int Size;
    /// <summary>
    /// CRC32校验码
    /// </summary>
    public int Crc32;
    /// <summary>
    /// 状态
    /// </summary>
    public aFileState State;
    /// <summary>
    /// 依赖文件ID列表
    /// </summary>
    public string Dependencies;

    /**
     *  @brief Empty Constructor
     */
    public aFile()
    {
    }

    /**
     *  @brief File directory computed by processing UUID.
     */
    public string directory
    {
        get
        {
            // UUID must be non-null and at least two characters long, or this throws. The first
            // two characters group files into shared folders, so "ab12cd" goes to "ab".
            return UUID.Substring(0, 2); // Default, get first tow charactors as directory.
        }
    }

    /**
     *  @brief File path with directory and file name.
     */
    public string path
    {
        get
        {
            // Always joined with '/' on every platform, so "ab12cd" gives "ab/ab12cd". It is
            // recomputed from UUID on every read.
            return string.Format("{0}/{1}", directory, UUID);
        }
    }
}
