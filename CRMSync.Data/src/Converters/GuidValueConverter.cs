/*
 * Converts Guid properties to strings for storage and back when read, passing both directions to
 * GuidUtis; the optional mapping hints go straight to the base ValueConverter.
 */
using System;
using System.Linq.Expressions;

using CRMSync.Common.Utils;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace CRMSync.Data.Converters
{
    public class GuidValueConverter : ValueConverter<Guid, string>
    {
        public GuidValueConverter(ConverterMappingHints mappingHints = null) 
            : base(ToGuidString, FromGuidString, mappingHints) {}

        private static Expression<Func<Guid, string>> ToGuidString = v => GuidUtis.ToString(v);
        private static Expression<Func<string, Guid>> FromGuidString = v => GuidUtis.ToGuid(v);
    }
}
