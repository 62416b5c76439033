/*
 * Internal attribute, allowed only on parameters, declared under its framework namespace so
 * compilers can match it by full name.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Parameter)]
    class CallerMemberNameAttribute : Attribute
    {}
}
