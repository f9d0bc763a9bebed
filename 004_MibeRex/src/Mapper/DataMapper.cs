/*
 * Copies values between objects of two types by matching public instance property names through
 * reflection, and converts between enums by name with a numeric fallback. Register stores a closed
 * generic Map for a type pair in a shared concurrent table. Map checks that table for each
 * property pair, so registered pairs are mapped recursively, while other properties are copied
 * only when their types are assignable. Register nested pairs before calling any Map that should
 * use them.
 */
using MibeRex.Common.Exceptions;
using System.Collections.Concurrent;
using System.Globalization;
using System.Reflection;

namespace MibeRex.Mapper
{
    /// <inheritdoc/>
    public class DataMapper : IDataMapper
    {
        /// <summary>
        /// Keyed by the exact (source, destination) property types, so a derived source type does
        /// not match an entry registered for its base.
        /// </summary>
        private readonly ConcurrentDictionary<(Type, Type), MethodInfo> _mappings = new();

        /// <inheritdoc/>
        public void Register<TSource, TDestination>()
        {
            var key = (typeof(TSource), typeof(TDestination));
            var methodInfo = typeof(DataMapper).GetMethod(nameof(Map), BindingFlags.Public | BindingFlags.Instance)?
                                               .MakeGenericMethod(typeof(TSource), typeof(TDestination));

            if (methodInfo == null)
            {
                throw new InvalidOperationException($"Could not reflect '{nameof(Map)}' method on '{nameof(DataMapper)}'.");
            }

            // TryAdd keeps the first entry for a key, so registering the same pair again changes
            // nothing.
            _mappings.TryAdd(key, methodInfo);
        }

        /// <inheritdoc/>
        public TDestination? Map<TSource, TDestination>(TSource? source)
        {
            if (source == null) return default;

            var sourceType = typeof(TSource);
            var destType = typeof(TDestination);
            // Created before the enum branch too: for an enum, the value-type path gives its zero
            // value, which that branch then overwrites.
            var destinationValue = CreateDestinationInstance(destType);

            if (sourceType.IsEnum && destType.IsEnum)
            {
                try
                {
                    // Matches by member name first. If the destination enum lacks that name, Parse
                    // throws and the catch converts the numeric value instead, so a source member
                    // with value 3 becomes destination value 3 whether or not that value is
                    // defined.
                    destinationValue = Enum.Parse(destType, source.ToString()!);
                }
                catch
                {
                    int sourceNumeric = Convert.ToInt32(source, CultureInfo.InvariantCulture);
                    destinationValue = Enum.ToObject(destType, sourceNumeric);
                }

                return (TDestination)destinationValue;
            }

            // destinationValue holds a boxed object, so SetValue on a value-type destination
            // updates that box, which is unboxed on return.
            var destProperties = destType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var destProperty in destProperties)
            {
                if (!destProperty.CanWrite) continue;

                var sourceProperty = sourceType.GetProperty(destProperty.Name, BindingFlags.Public | BindingFlags.Instance);
                if (sourceProperty == null || !sourceProperty.CanRead) continue;

                object? rawSourceValue = sourceProperty.GetValue(source);
                var sourcePropType = sourceProperty.PropertyType;
                var destPropType = destProperty.PropertyType;

                if (sourcePropType == typeof(string) && destPropType == typeof(DateTime))
                {
                    // A null or unparsable string leaves the destination property at its
                    // constructed value instead of throwing.
                    if (rawSourceValue is string dateStr && DateTime.TryParse(dateStr, out var parsedDate))
                    {
                        destProperty.SetValue(destinationValue, parsedDate);
                    }
                    continue;
                }

                // Null source values are skipped rather than written, so the destination keeps
                // what its constructor set.
                if (rawSourceValue == null) continue;

                if (_mappings.TryGetValue((sourcePropType, destPropType), out var nestedMethod))
                {
                    // Invokes the registered closed Map on this instance, which applies the same
                    // property rules to the nested object.
                    var nestedResult = nestedMethod.Invoke(this, new[] { rawSourceValue });
                    destProperty.SetValue(destinationValue, nestedResult);
                }
                else if (destPropType.IsAssignableFrom(sourcePropType))
                {
                    // The value is assigned as is, so reference-type values end up shared by the
                    // source and destination objects.
                    destProperty.SetValue(destinationValue, rawSourceValue);
                }
            }

            return (TDestination)destinationValue;
        }

        private static object CreateDestinationInstance(Type destType)
        {
            if (destType.IsValueType)
            {
                return Activator.CreateInstance(destType)!;
            }

            // GetConstructor with no binding flags finds only a public parameterless constructor.
            var ctor = destType.GetConstructor(Type.EmptyTypes)
                ?? throw new InvalidOperationException($"Type '{destType.Name}' does not have a parameterless constructor.");

            return ctor.Invoke(null);
        }
    }
}
