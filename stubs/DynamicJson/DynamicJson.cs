// Replacement for Codeplex.Data.DynamicJson, which no package registry serves. It holds only the members
// GaldaLix calls (Parse, Serialize, IsDefined, member get/set, the member names, ToString) and hands the
// JSON reading and writing to Newtonsoft.Json. As the program expects, JSON numbers are read as double,
// objects and arrays as DynamicJson (array members are named "0", "1", ...).
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject
    {
        private readonly JContainer node;

        /// <summary>An empty JSON object.</summary>
        public DynamicJson() : this(new JObject()) { }

        private DynamicJson(JContainer node)
        {
            this.node = node;
        }

        /// <summary>Reads JSON text: an object or array gives a DynamicJson, a number a double.</summary>
        public static object Parse(string json)
        {
            JToken token = JToken.Parse(json);
            return ToValue(token);
        }

        /// <summary>Writes an object (anonymous, class, list, DynamicJson) as JSON text.</summary>
        public static string Serialize(object obj)
        {
            return ToToken(obj).ToString(Formatting.None);
        }

        public bool IsDefined(string name)
        {
            if (node is JObject obj) return obj.Property(name) != null;
            return int.TryParse(name, out int index) && index >= 0 && index < node.Count;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            if (node is JObject obj) return obj.Properties().Select(p => p.Name).ToList();
            return Enumerable.Range(0, node.Count).Select(i => i.ToString()).ToList();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            result = null;
            if (!IsDefined(binder.Name)) return false;
            result = ToValue(node is JObject obj ? obj[binder.Name] : node[int.Parse(binder.Name)]);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            JToken token = ToToken(value);
            if (node is JObject obj)
            {
                obj[binder.Name] = token;
                return true;
            }
            if (!IsDefined(binder.Name)) return false;
            node[int.Parse(binder.Name)] = token;
            return true;
        }

        public override string ToString()
        {
            return node.ToString(Formatting.None);
        }

        private static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                case JTokenType.Array:
                    return new DynamicJson((JContainer)token);
                case JTokenType.Integer:
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return token.Value<string>();
            }
        }

        private static JToken ToToken(object value)
        {
            if (value == null) return JValue.CreateNull();
            if (value is DynamicJson json) return json.node;
            if (value.GetType() == typeof(object)) return new JObject();
            return JToken.FromObject(value);
        }
    }
}
