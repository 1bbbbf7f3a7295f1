using System;

namespace OrderedPropertyGrid
{
    /// <summary>
    /// Position of a property in a grid sorted by PropertySorter (lower first).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private readonly int _Order;

        public PropertyOrderAttribute(int order)
        {
            _Order = order;
        }

        public int Order
        {
            get { return _Order; }
        }
    }

    /// <summary>
    /// A property name with its order; sorts by order, then by name.
    /// </summary>
    public class PropertyOrderPair : IComparable
    {
        private readonly int _Order;
        private readonly string _Name;

        public PropertyOrderPair(string name, int order)
        {
            _Order = order;
            _Name = name;
        }

        public string Name
        {
            get { return _Name; }
        }

        public int CompareTo(object obj)
        {
            PropertyOrderPair other = (PropertyOrderPair)obj;
            if (other._Order == _Order)
                return string.Compare(_Name, other._Name);
            return _Order.CompareTo(other._Order);
        }
    }
}
