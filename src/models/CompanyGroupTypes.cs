/*
 * Lists eight colour-named group types.
 */
namespace manager2020.models
{
    public enum CompanyGroupTypes
    {
        /// <summary>
        /// Underlying values run from 0 for yellow to 7 for purple, in declared order.
        /// </summary>
        yellow, orange, rose, red, lime, green, blue, purple
    }
}
