using System.IO;
using System.Runtime.Serialization;

namespace ElreVel.Model.Utilities
{
    public static class CloneExtensions
    {
        /// <summary>
        /// Copies an object and everything it holds by serializing it and reading it back, so the
        /// copy shares no references with the original.
        /// </summary>
        public static TObject DeepClone<TObject>(this TObject source)
        {
            if (source == null)
                return source;

            var serializer = new DataContractSerializer(source.GetType());
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, source);
                stream.Position = 0;
                return (TObject)serializer.ReadObject(stream);
            }
        }
    }
}
