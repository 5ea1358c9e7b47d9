/*
 * Wraps one value of any type T in a settable Value property.
 */
namespace SydeBex.Entity
{
    public class ValueEntity<T>
    {
        /// <summary>
        /// Leaves Value as default(T), which is null for reference types and 0 for numbers.
        /// </summary>
        public ValueEntity()
        {
        }

        public ValueEntity(T value)
        {
            _value = value;
        }

        private T _value;

        public T Value
        {
            get { return _value; }
            set { _value = value; }
        }

    }
}
