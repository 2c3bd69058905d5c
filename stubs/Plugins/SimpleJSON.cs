// Stand-in for SimpleJSON, the single-file JSON reader of Unity projects (no package serves it):
// the members ResourcePool calls, handing the parsing on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonDocument.Parse(aJSON).RootElement);
        }
    }

    /// <summary>
    /// A missing element is a node with no value: Count 0 and Value "".
    /// </summary>
    public class JSONNode
    {
        private readonly JsonElement Element;

        internal JSONNode(JsonElement element)
        {
            Element = element;
        }

        public int Count
        {
            get
            {
                if (Element.ValueKind == JsonValueKind.Array)
                    return Element.GetArrayLength();
                if (Element.ValueKind == JsonValueKind.Object)
                    return Element.EnumerateObject().Count();
                return 0;
            }
        }

        public JSONNode this[int aIndex]
        {
            get { return new JSONNode(aIndex >= 0 && aIndex < Count && Element.ValueKind == JsonValueKind.Array ? Element[aIndex] : default(JsonElement)); }
        }

        public JSONNode this[string aKey]
        {
            get { return new JSONNode(Element.ValueKind == JsonValueKind.Object && Element.TryGetProperty(aKey, out JsonElement value) ? value : default(JsonElement)); }
        }

        public string Value
        {
            get
            {
                switch (Element.ValueKind)
                {
                    case JsonValueKind.String:
                        return Element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        return Element.GetRawText();
                    default:
                        return "";
                }
            }
        }
    }
}
