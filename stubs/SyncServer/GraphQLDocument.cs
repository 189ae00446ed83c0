// Stand-in sync server: reader of the GraphQL text the sync client sends (operations of aliased
// fields with arguments and selection sets; argument values in GraphQL input syntax).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SyncServer
{
    public class GraphQLField
    {
        public string Alias { get; set; }
        public string Name { get; set; }
        public Dictionary<string, JToken> Arguments { get; } = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
        public List<GraphQLField> Selection { get; set; }
        public string ResultName => Alias ?? Name;
    }

    public class GraphQLOperation
    {
        public string Type { get; set; }
        public List<GraphQLField> Fields { get; set; }
    }

    /// <summary>
    /// Recursive-descent reader of one GraphQL operation: "query { ... }", "mutation { ... }" or
    /// a bare "{ ... }".
    /// </summary>
    public class GraphQLReader
    {
        private readonly string text;
        private int position;

        private GraphQLReader(string text)
        {
            this.text = text;
        }

        public static GraphQLOperation Parse(string text)
        {
            var reader = new GraphQLReader(text);
            var operation = new GraphQLOperation { Type = "query" };
            reader.SkipIgnored();
            if (reader.Peek() != '{')
            {
                operation.Type = reader.ReadName();
                reader.SkipIgnored();
                if (reader.Peek() != '{')
                    reader.ReadName();
            }
            operation.Fields = reader.ReadSelectionSet();
            return operation;
        }

        private List<GraphQLField> ReadSelectionSet()
        {
            Expect('{');
            var fields = new List<GraphQLField>();
            SkipIgnored();
            while (Peek() != '}')
            {
                fields.Add(ReadField());
                SkipIgnored();
            }
            Expect('}');
            return fields;
        }

        private GraphQLField ReadField()
        {
            var field = new GraphQLField();
            var name = ReadName();
            SkipIgnored();
            if (Peek() == ':')
            {
                position++;
                SkipIgnored();
                field.Alias = name;
                name = ReadName();
                SkipIgnored();
            }
            field.Name = name;

            if (Peek() == '(')
            {
                position++;
                SkipIgnored();
                while (Peek() != ')')
                {
                    var argument = ReadName();
                    SkipIgnored();
                    Expect(':');
                    field.Arguments[argument] = ReadValue();
                    SkipIgnored();
                }
                Expect(')');
                SkipIgnored();
            }

            if (Peek() == '{')
                field.Selection = ReadSelectionSet();

            return field;
        }

        private JToken ReadValue()
        {
            SkipIgnored();
            char c = Peek();
            if (c == '"')
                return new JValue(ReadString());
            if (c == '{')
            {
                position++;
                var obj = new JObject();
                SkipIgnored();
                while (Peek() != '}')
                {
                    var key = Peek() == '"' ? ReadString() : ReadName();
                    SkipIgnored();
                    Expect(':');
                    obj[key.ToLowerInvariant()] = ReadValue();
                    SkipIgnored();
                }
                Expect('}');
                return obj;
            }
            if (c == '[')
            {
                position++;
                var list = new JArray();
                SkipIgnored();
                while (Peek() != ']')
                {
                    list.Add(ReadValue());
                    SkipIgnored();
                }
                Expect(']');
                return list;
            }
            if (c == '-' || char.IsDigit(c))
                return ReadNumber();

            var word = ReadName();
            switch (word)
            {
                case "true": return new JValue(true);
                case "false": return new JValue(false);
                case "null": return JValue.CreateNull();
                default: return new JValue(word);
            }
        }

        private JToken ReadNumber()
        {
            int start = position;
            if (Peek() == '-') position++;
            while (position < text.Length && (char.IsDigit(text[position]) || "+-.eE".IndexOf(text[position]) >= 0))
                position++;
            var number = text.Substring(start, position - start);
            if (long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out long integer))
                return new JValue(integer);
            return new JValue(decimal.Parse(number, NumberStyles.Float, CultureInfo.InvariantCulture));
        }

        private string ReadString()
        {
            Expect('"');
            var builder = new StringBuilder();
            while (true)
            {
                if (position >= text.Length)
                    throw new FormatException("Texto sem fim na consulta GraphQL.");
                char c = text[position++];
                if (c == '"')
                    break;
                if (c != '\\')
                {
                    builder.Append(c);
                    continue;
                }
                char e = text[position++];
                switch (e)
                {
                    case 'n': builder.Append('\n'); break;
                    case 'r': builder.Append('\r'); break;
                    case 't': builder.Append('\t'); break;
                    case 'b': builder.Append('\b'); break;
                    case 'f': builder.Append('\f'); break;
                    case 'u':
                        builder.Append((char)int.Parse(text.Substring(position, 4), NumberStyles.HexNumber));
                        position += 4;
                        break;
                    default: builder.Append(e); break;
                }
            }
            return builder.ToString();
        }

        private string ReadName()
        {
            SkipIgnored();
            int start = position;
            while (position < text.Length && (char.IsLetterOrDigit(text[position]) || text[position] == '_'))
                position++;
            if (start == position)
                throw new FormatException($"Nome esperado na posição {position} da consulta GraphQL.");
            return text.Substring(start, position - start);
        }

        private void SkipIgnored()
        {
            while (position < text.Length)
            {
                char c = text[position];
                if (char.IsWhiteSpace(c) || c == ',')
                    position++;
                else if (c == '#')
                    while (position < text.Length && text[position] != '\n') position++;
                else
                    break;
            }
        }

        private char Peek()
        {
            SkipIgnored();
            if (position >= text.Length)
                throw new FormatException("Fim inesperado da consulta GraphQL.");
            return text[position];
        }

        private void Expect(char c)
        {
            if (Peek() != c)
                throw new FormatException($"'{c}' esperado na posição {position} da consulta GraphQL.");
            position++;
        }
    }
}
