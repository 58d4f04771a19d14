/*
 * The six JSON value kinds: string, number, object, array, boolean and null.
 */
namespace ZenveNia.Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}
