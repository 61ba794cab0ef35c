/*
 * Declares a void, parameterless delegate type for callbacks in this namespace.
 */
namespace CustomCode
{
  public delegate void EmptyEventHandler();
}
