using System;
using System.Collections;
using System.ComponentModel;

namespace OrderedPropertyGrid
{
    /// <summary>
    /// Describes a type converting object which is used to sort the properties
    /// of a given object by the "Order" property in the metadata attribute.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Collects names with their order, then sorts the descriptors by that name list.
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
            ArrayList orderedProperties = new ArrayList();
            foreach (PropertyDescriptor pd in pdc)
            {
                Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];
                if (attribute != null)
                {
                    // If the attribute is found, then create a pair object to hold it
                    PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
                }
                else
                {
                    // If no order attribute is specified, then the item is assumed to be at 
                    // the top of the list, and will appear in alphabetical order.
                    orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
                }
            }

            // Perform the actual order using the value PropertyOrderPair classes
            // implementation of IComparable to sort
            orderedProperties.Sort();

            // Build a string list of the ordered names
            ArrayList propertyNames = new ArrayList();
            foreach (PropertyOrderPair pop in orderedProperties)
            {
                propertyNames.Add(pop.Name);
            }
            // Pass in the ordered list for the PropertyDescriptorCollection to sort by            
            return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
        }
    }
}
