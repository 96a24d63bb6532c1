/*
 * A byte ring buffer that grows by doubling: writers append at tailPos, readers take from headPos,
 * and both indexes wrap to zero at capacity. Head equal to tail means empty, so writes resize
 * before the last free slot would be used, which keeps that case unambiguous. Resizing drains the
 * stored bytes with GetOutData and rewrites them from index zero into an array twice as large,
 * unless a positive capacityMax would be exceeded. Mutating methods lock on the instance, and
 * nested calls re-enter the same lock, which .NET monitors allow.
 */
using UnityEngine;

public class CircularBuffer {
    private int capacity;
    /// <summary>
    /// Upper bound for doubling; zero or negative means no bound, see BufferResize.
    /// </summary>
    private int capacityMax;
    private byte[] buffer;
    private int headPos;
    private int tailPos;

    public CircularBuffer(int size, int maxSize) {
        headPos = 0;
        tailPos = 0;

        capacity = size;
        capacityMax = maxSize;
        buffer = new byte[capacity];
    }

    ~CircularBuffer() {
        buffer = null;
    }

    public bool PutData(byte data) {
        lock (this) {
            // Loops because one doubling may not free enough room; a refused resize drops the byte
            // and returns false.
            while (IsOverFlowCondition(1)) {
                if (false == BufferResize()) {
                    return false;
                }
            }
            
            buffer[tailPos++] = data;
            if (tailPos == capacity) {
                tailPos = 0;
            }
            return true;
        }
    }

    public bool PutData(byte[] data, int offset, int len) {
        lock (this) {
            if (len <= 0) {
                return false;
            }

            // Example: capacity 8 holding 5 bytes has 3 free; writing 3 counts as overflow (3 >=
            // 3), so the array doubles to 16 first.
            while (IsOverFlowCondition(len)) {
                if (false == BufferResize()) {
                    return false;
                }
            }

            // Wrapping write: with capacity 8, tail 6 and len 4, first_len 2 fills indexes 6-7 and
            // second_len 2 goes to 0-1, leaving tail at 2. When len exactly reaches the end,
            // second_len is 0 and tail wraps to 0.
            if (IsIndexOverFlow(len)) {
                int first_len = capacity - tailPos;
                int second_len = len - first_len;
                
                System.Buffer.BlockCopy(data, offset, buffer, tailPos, first_len);
                if (second_len > 0) {
                    System.Buffer.BlockCopy(data, offset + first_len, buffer, 0, second_len);
                    tailPos = second_len;
                }else {
                    tailPos = 0;
                }
            }else {
                System.Buffer.BlockCopy(data, offset, buffer, tailPos, len);
                tailPos += len;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Peeks len bytes starting at headPos into data without moving headPos; len is not checked
    /// against the stored count.
    /// </summary>
    public void GetData(byte[] data, int len) {
        if (len < capacity - headPos) {
            System.Buffer.BlockCopy(buffer, headPos, data, 0, len);
        } else {
            int first_len = capacity - headPos;
            int second_len = len - first_len;
            
            System.Buffer.BlockCopy(buffer, headPos, data, 0, first_len);
            if (second_len > 0) {
                System.Buffer.BlockCopy(buffer, 0, data, first_len, second_len);
            }
        }
    }

    public int GetOutData(byte[] data) {
        int out_data_str = 0;
        lock (this) {
            // Takes everything stored, so afterwards headPos equals tailPos and the buffer reads
            // as empty.
            out_data_str = GetValidCount();
            
            int first_len = capacity - headPos;
            if(out_data_str > first_len)
            {
                int second_len = out_data_str - first_len;
                
                System.Buffer.BlockCopy(buffer, headPos, data, 0, first_len);
                System.Buffer.BlockCopy(buffer, 0, data, first_len, second_len);
                
                headPos = second_len;
            } else {
                System.Buffer.BlockCopy(buffer, headPos, data, 0, out_data_str);
                
                headPos += out_data_str;
                if (headPos == capacity) {
                    headPos = 0;
                }
            }
        }
        return out_data_str;
    }

    public byte GetHeadData()
    {
        return buffer[headPos];
    }

    /// <summary>
    /// Skips up to increasement bytes, clamped to the stored count, and returns true while unread
    /// bytes remain.
    /// </summary>
    public bool HeadIncrease(int increasement) {

        lock (this) {
            if (increasement > GetValidCount()) {
                increasement = GetValidCount();
            }

            headPos += increasement;
            headPos %= capacity;
        }

        return ((headPos != tailPos)? true : false);
    }

    public void SetEmpty()
    {
        lock (this) {
            headPos = 0;
            tailPos = 0;
        }
    }

    public int GetBufferSize()
    {
        return capacity;
    }

    public int GetHeadPos()
    {
        return headPos;
    }

    public int GetTailPos()
    {
        return tailPos;
    }

    public int GetValidCount()
    {
        int count = 0;
        lock (this) {
            // Example: capacity 8, head 6, tail 2 gives -4, corrected to 4 stored bytes at indexes
            // 6, 7, 0 and 1.
            count = tailPos - headPos;
            if (count < 0) {
                count = capacity + count;
            }
        }
        return count;
    }

    public int GetFragmentSize()
    {
        int count = 0;
        lock (this) {
            // Counts bytes readable from headPos without wrapping: only up to the array end when
            // the data wraps.
            count = (headPos > tailPos)? (capacity - headPos) : (tailPos - headPos);
        }
        return count;
    }

    protected bool IsOverFlowCondition(int len) {
        bool isOverFlow = false;
        lock (this) {
            isOverFlow = ((len >= capacity - GetValidCount()) ? true : false);
        }
        return isOverFlow;
    }

    protected bool IsIndexOverFlow(int len) {
        bool isOverFlow = false;
        lock (this) {
            isOverFlow = ((len + tailPos >= capacity) ? true : false);
        }
        return isOverFlow;
    }

    protected bool BufferResize() {
        // Example: capacity 64 with capacityMax 100 is refused (128 > 100); capacityMax 0 never
        // refuses.
        if (capacityMax > 0 && capacity * 2 > capacityMax) {
            return false;
        }
        
        lock (this) {
            // Drain, empty, enlarge and refill: the data ends up contiguous from index 0, so
            // headPos is 0 and tailPos is len.
            byte[] outdata = new byte[GetValidCount()];
            int len = GetOutData(outdata);
            SetEmpty();
            
            capacity *= 2;
            buffer = new byte[capacity];
            
            if (len > 0) {
                PutData(outdata, 0, len);
            }
        }
        
        return true;
    }
}
