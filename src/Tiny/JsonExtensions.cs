/*
 * Reflection helpers that classify types: nullability, numeric and floating-point checks that see
 * through Nullable<T>, generic-type tests over the base-class chain or the implemented interfaces,
 * and an in-place StringBuilder reset.
 */
namespace Tiny 
{
    using System;
    using System.Linq;
    using System.Text;

    public static class JsonExtensions
    {
        public static bool IsNullable(this Type type)
        {
            // True for Nullable<T> and for any non-primitive type, so string, decimal and user
            // structs all count, while int or bool do not.
            return Nullable.GetUnderlyingType(type) != null || !type.IsPrimitive;
        }

        public static bool IsNumeric(this Type type)
        {
            // Enums are rejected first because GetTypeCode reports an enum's underlying integer
            // code.
            if (type.IsEnum) return false;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;

                case TypeCode.Object:
                    // Nullable types report TypeCode.Object, so the check recurses on the
                    // underlying type: int? gives int, which is numeric.
                    var underlying = Nullable.GetUnderlyingType(type);
                    return (underlying != null && underlying.IsNumeric());

                default:
                    return false;
            }
        }

        public static bool IsFloatingPoint(this Type type)
        {
            if (type.IsEnum) return false;

            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Decimal:
                    return true;

                case TypeCode.Object:
                    var underlying = Nullable.GetUnderlyingType(type);
                    return (underlying != null && underlying.IsFloatingPoint());

                default:
                    return false;
            }
        }

        public static void Clear(this StringBuilder sb)
        {
            // Setting Length to zero empties the builder in place so it can be reused.
            sb.Length = 0;
        }

        public static bool IsInstanceOfGenericType(this Type type, Type genericType)
        {
            // Walks the base-class chain: for a class deriving from List<int>, checking against
            // List<> fails on the class itself and matches on its base. Interfaces are not
            // examined.
            while (type != null)
            {
                if (type.IsGenericType && type.GetGenericTypeDefinition() == genericType)
                    return true;
                type = type.BaseType;
            }
            return false;
        }

        public static bool HasGenericInterface(this Type type, Type genericInterface)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            // Checks the type itself and then each interface it implements
            Predicate<Type> interfaceTest = i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface;

            return interfaceTest(type) || type.GetInterfaces().Any(i => interfaceTest(i));
        }
    }
}
