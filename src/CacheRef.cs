/// <summary>
/// Keeps one counted hold on a CacheEntry: Set releases any previous entry through RemoveRef before
/// calling AddRef on the new one, and Invalidate or the finalizer drops the hold. The implicit
/// conversions wrap an entry in a new holder or unwrap it.
/// </summary>
public class CacheRef
{
    private CacheEntry target;

    public CacheRef(CacheEntry entry)
    {
        Set(entry);
    }
    ~CacheRef()
    {
        Invalidate();
    }

    public bool IsValid()
    {
        return target != null;
    }

    public void Invalidate()
    {
        if (target != null)
        {
            target.RemoveRef();
            target = null;
        }
    }

    public void Set(CacheEntry entry)
    {
        // Releasing first keeps counts balanced, so setting the same entry again removes and then
        // re-adds its count.
        Invalidate();
        target = entry;
        if (target != null)
        {
            target.AddRef();
        }
    }

    public CacheEntry Get()
    {
        return target;
    }

    public static implicit operator CacheRef(CacheEntry entry) { return new CacheRef(entry); }
    public static implicit operator CacheEntry(CacheRef entry) { return entry.target; }
}
