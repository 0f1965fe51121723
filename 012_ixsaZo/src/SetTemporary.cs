/*
 * Temporarily replaces a value for the span of a using block: the constructor saves the getter's
 * result and applies the new value, and Dispose writes the saved value back.
 */
using System;

namespace _ixsaZo
{
    public class SetTemporary<T> : IDisposable
    {
        private T OriginalValue { get; set; }
        private Action<T> Setter { get; set; }
        private bool? Condition { get; set; }
        public SetTemporary(T value, Action<T> setter, Func<T> getter, bool? condition = null)
        {
            Setter = setter;
            OriginalValue = getter.Invoke();
            Condition = condition;
            // A null condition counts as true; false skips both this write and the restore in
            // Dispose.
            if (Condition ?? true)
                Setter.Invoke(value);
        }

        public void Dispose()
        {
            if (Condition ?? true)
                Setter.Invoke(OriginalValue);
        }
    }
}
