/*
 * Type converter for Deformer objects in a property grid. Converting a Deformer to Deformer
 * returns the same object, and converting it to string returns its ToString text. Every other
 * request falls to ExpandableObjectConverter, which lets the grid expand the object's properties.
 */
using System;
using System.ComponentModel;

namespace MyGeometry
{
    public class DeformerConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Deformer))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(Deformer) && value is Deformer)
                return value;
            if ((destinationType == typeof(System.String)) && (value is Deformer))
                return value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
