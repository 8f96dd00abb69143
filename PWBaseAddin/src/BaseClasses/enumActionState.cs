/*
 * States of an action, from initialization through activity to success, cancellation or error.
 */
namespace PWBaseAddin.BaseClasses
{
    public enum enumActionState
    {
        INITIALIZED = 0,
        ACTIVE = 5,
        DONESUCCESS = 10,
        DONECANCEL = 15,
        DONEERROR = 20
    }
}
