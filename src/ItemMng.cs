public class ItemMng : SingletonBase<ItemMng>
{
}
