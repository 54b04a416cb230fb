using System;

namespace Assets.Scripts.Extensions
{
    public static class ArrayExtensions
    {
        private static readonly Random Random = new Random();

        /// <summary>
        /// A random element, or null for an empty array, which callers take as "no element".
        /// </summary>
        public static T GetRandomElement<T>(this T[] array) where T : class
        {
            if (array.Length == 0)
            {
                return null;
            }

            return array[Random.Next(array.Length)];
        }
    }
}
