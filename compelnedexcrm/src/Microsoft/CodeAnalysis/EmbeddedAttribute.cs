/*
 * Declares an empty, sealed, internal attribute class that carries no data and can serve as a
 * marker.
 */
using System;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute
    {
    }
}
