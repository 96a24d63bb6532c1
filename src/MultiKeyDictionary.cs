using System.Collections.Generic;

public class MultiKeyDictionary<K, V>
{
}
