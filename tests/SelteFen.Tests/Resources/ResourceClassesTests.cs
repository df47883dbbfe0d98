using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace SelteFen.Tests.Resources
{
    public class ResourceClassesTests
    {
        private const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Every generated resource class (a type with a static ResourceManager property) reads each of
        /// its texts from the embedded .resources its ResourceManager names: a missing or misnamed
        /// resource throws, a missing key gives null.
        /// </summary>
        [Fact]
        public void EveryResourceClass_ReadsEachOfItsKeys()
        {
            Type[] vTypes;
            try
            {
                vTypes = typeof(SelteFen.Windows.Localization.MahnungWindowRes).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Mono has no WPF: the types deriving from it do not load, the resource classes do.
                vTypes = e.Types.Where(pT => pT != null).ToArray();
            }
            var vClasses = vTypes.Where(IsResourceClass).ToList();
            Assert.NotEmpty(vClasses);

            var vFehler = new List<string>();
            foreach (var vClass in vClasses)
            {
                foreach (var vProperty in vClass.GetProperties(Static).Where(pP => pP.PropertyType == typeof(string)))
                {
                    try
                    {
                        if (vProperty.GetValue(null) == null)
                            vFehler.Add($"{vClass.FullName}.{vProperty.Name}: key missing");
                    }
                    catch (TargetInvocationException e)
                    {
                        vFehler.Add($"{vClass.FullName}.{vProperty.Name}: {e.InnerException?.GetType().Name}");
                    }
                }
            }

            Assert.True(vFehler.Count == 0, string.Join(Environment.NewLine, vFehler.Take(40)) + $"{Environment.NewLine}({vFehler.Count} in all)");
        }

        private static bool IsResourceClass(Type pT)
        {
            try
            {
                return pT.GetProperty("ResourceManager", Static)?.PropertyType == typeof(ResourceManager);
            }
            catch (TypeLoadException)
            {
                // a type whose members name WPF types (Mono has no WPF)
                return false;
            }
        }
    }
}
