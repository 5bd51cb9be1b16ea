/*
 * Provides an extension method that reads a binding's current source value itself. It walks the
 * binding's dotted Path by reflection, starting from the DataItem.
 */
using System;
using System.Windows.Data;
using System.Reflection;

namespace Infusion.SyneLin.Helpers
{
    public static class BindingExpressionEx
    {
        public static T GetValue<T>(this BindingExpression expression)
        {
            if (expression == null || expression.DataItem == null)
                return default(T);

            string path = expression.ParentBinding.Path.Path;
            // A path of "Customer.Name" splits into two steps: DataItem.Customer, then that
            // object's Name.
            string[] arr = path.Split('.');

            object value = expression.DataItem;
            Type objtype = null;
            for (int i = 0; i < arr.Length; i++)
            {
                objtype = value.GetType();
                PropertyInfo pi = objtype.GetProperty(arr[i]);
                // A segment that names no public property, such as an indexer like "Items[0]",
                // ends the walk with default(T).
                if (pi == null)
                {
                    value = null;
                    break;
                }
                value = pi.GetValue(value, null);
                // A null midway stops the walk and yields default(T). A non-null value of another
                // type makes the final cast throw.
                if (value == null)
                    break;
            }
            // A null result gives default(T), as for a null DataItem.
            return value == null ? default(T) : (T)value;
        }
    }
}
