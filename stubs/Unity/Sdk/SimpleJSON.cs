// Stand-in for the SimpleJSON parser (SimpleJSON): a thin read-only layer over System.Text.Json.
// A missing key or index gives a node whose string is null, AsInt 0 and Count 0.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        // default(JsonElement) has ValueKind Undefined and stands for a missing value.
        private readonly JsonElement element;

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement child;
                if (element.ValueKind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < element.GetArrayLength())
                {
                    return new JSONNode(element[aIndex]);
                }
                return new JSONNode(default(JsonElement));
            }
        }

        public int Count
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Array)
                {
                    return element.GetArrayLength();
                }
                if (element.ValueKind == JsonValueKind.Object)
                {
                    return element.GetPropertyCount();
                }
                return 0;
            }
        }

        public int AsInt
        {
            get
            {
                int value;
                if (element.ValueKind == JsonValueKind.Number)
                {
                    return element.TryGetInt32(out value) ? value : (int)element.GetDouble();
                }
                // A string with a fraction, such as "2.5", gives 0 here; SimpleJSON reads it as a
                // double and gives 2.
                if (element.ValueKind == JsonValueKind.String && int.TryParse(element.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }
                return 0;
            }
        }

        // Implicit, so both `string s = node;` and `(string)node` work.
        public static implicit operator string(JSONNode node)
        {
            if (node == null)
            {
                return null;
            }
            switch (node.element.ValueKind)
            {
                case JsonValueKind.Undefined:
                case JsonValueKind.Null:
                    return null;
                case JsonValueKind.String:
                    return node.element.GetString();
                default:
                    return node.element.GetRawText();
            }
        }
    }
}
