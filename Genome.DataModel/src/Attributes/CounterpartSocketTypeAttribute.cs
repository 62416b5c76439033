/*
 * Names the socket type that the marked socket class pairs with; it may be repeated on a class but
 * is not inherited.
 */
using System;

namespace Genome.DataModel.Attributes
{
  [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
  public class CounterpartSocketTypeAttribute : Attribute
  {
    public CounterpartSocketTypeAttribute(Type socketType)
    {
      SocketType = socketType;
    }

    public Type SocketType { get; }
  }
}
