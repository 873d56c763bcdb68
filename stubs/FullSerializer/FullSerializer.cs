// Stand-in for the FullSerializer JSON library (not the real library): parses, prints and
// (de)serializes JSON on System.Text.Json (public fields included, enums by name or number).
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace FullSerializer
{
    public class fsData
    {
        public readonly JsonElement Element;

        public fsData(JsonElement element)
        {
            Element = element;
        }
    }

    public struct fsResult
    {
        private readonly string _error;

        public fsResult(string error)
        {
            _error = error;
        }

        public void AssertSuccessWithoutWarnings()
        {
            if (_error != null) throw new Exception(_error);
        }
    }

    public static class fsJsonParser
    {
        public static fsData Parse(string input)
        {
            return new fsData(JsonDocument.Parse(input).RootElement.Clone());
        }
    }

    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData data)
        {
            return JsonSerializer.Serialize(data.Element, new JsonSerializerOptions { WriteIndented = true });
        }
    }

    public class fsSerializer
    {
        /// <summary>
        /// Private fields marked SerializeField are skipped here, as System.Text.Json reads only
        /// public members; FullSerializer serializes them along with public fields.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() }
        };

        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            try
            {
                result = data.Element.Deserialize(storageType, Options);
                return new fsResult();
            }
            catch (Exception e)
            {
                return new fsResult(e.Message);
            }
        }

        public fsResult TrySerialize<T>(T instance, out fsData data)
        {
            data = new fsData(JsonSerializer.SerializeToElement(instance, Options));
            return new fsResult();
        }
    }
}
