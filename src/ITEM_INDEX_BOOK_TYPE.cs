public enum ITEM_INDEX_BOOK_TYPE
{
    NONE = 0,
    MONSTER = 1,
    ITEM = 2,
}
