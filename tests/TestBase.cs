using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test runs in a new temporary folder as the working directory, with new collections in
    /// the static fields of the programs' Setting classes. Dispose puts back every static field,
    /// the console and the working directory, and removes the folder.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly string workingDirectory = Directory.GetCurrentDirectory();
        private readonly TextWriter output = Console.Out;
        private readonly TextReader input = Console.In;
        private readonly Dictionary<FieldInfo, object> saved = new Dictionary<FieldInfo, object>();

        protected TestBase()
        {
            foreach (Type type in new[] { typeof(DGA_Feature_generator.Setting), typeof(DGA_Feature_generator.Program),
                typeof(DGA_Feature_generator.PronounceabilityScoreSetting), typeof(WekaResultCom_class.Setting) })
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    saved[field] = field.GetValue(null);
                    if (!field.FieldType.IsValueType && field.FieldType.GetConstructor(Type.EmptyTypes) != null)
                        field.SetValue(null, Activator.CreateInstance(field.FieldType));
                }
            Directory.SetCurrentDirectory(Dir);
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            foreach (KeyValuePair<FieldInfo, object> entry in saved)
                entry.Key.SetValue(null, entry.Value);
            Console.SetOut(output);
            Console.SetIn(input);
            Directory.SetCurrentDirectory(workingDirectory);
            Directory.Delete(Dir, true);
        }

        protected static object Call(Type type, string name, params object[] args)
        {
            return type.GetMethod(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args);
        }

        protected string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
            return path;
        }

        protected static StringWriter CaptureOutput()
        {
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            return writer;
        }
    }
}
