// Stand-in for Il2CppInterop's string array, which the game's fields use in place of string[].
namespace Il2CppInterop.Runtime.InteropTypes.Arrays
{
    public class Il2CppStringArray
    {
        private readonly string[] items;

        public Il2CppStringArray(string[] items)
        {
            this.items = items;
        }

        public static implicit operator Il2CppStringArray(string[] items)
        {
            return new Il2CppStringArray(items);
        }

        public int Length => items.Length;

        public string this[int index] => items[index];
    }
}
