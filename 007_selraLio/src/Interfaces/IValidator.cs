/*
 * Declares a validator: modified flag, validation call, error text, CancelEventHandler hookup.
 */
using System.ComponentModel;

namespace _selraLio.Interfaces
{
    public interface IValidator
    {
        bool IsModified { get; set; }
        void DoValidate();
        string ErrorText { get; }
        void SetValidating(CancelEventHandler cancelEventHandler);
    }
}
