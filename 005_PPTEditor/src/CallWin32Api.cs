/*
 * Turns native exports into callable .NET delegates. LoadLibrary returns a module handle, and
 * GetFunctionAddress looks an export name up in it through GetProcAddress and wraps the pointer.
 * The GetDelegateFromIntPtr overloads wrap an address that is already held, and FreeLibrary
 * releases the module. A separate reflection helper reads an instance field by name, public or
 * not.
 */
using System;
using System.Runtime.InteropServices;
using PPTEditor;
using System.Windows.Input.KeyEvent;

namespace PPTEditor
{
    /// <summary>
    /// Loads native functions at run time. Module handles and function addresses are carried as
    /// IntPtr.
    /// </summary>
    public class DLLWrapper
    {
        [DllImport("Kernel32")]
        public extern static IntPtr LoadLibrary(String funcname);
        [DllImport("Kernel32")]
        public extern static IntPtr GetProcAddress(IntPtr handle, String funcname);
        
        [DllImport("Kernel32")]
        public extern static Int32 FreeLibrary(IntPtr handle);

        /// <summary>
        /// Returns null when the export is missing instead of throwing; t must be a delegate type
        /// whose signature matches the native function.
        /// </summary>
        public static Delegate GetFunctionAddress(IntPtr dllModule, String functionName, Type t)
        {
            IntPtr addr = GetProcAddress(dllModule, functionName);
            
            if (addr == IntPtr.Zero)
            {
                return null;
            }
            else
            {
                return Marshal.GetDelegateForFunctionPointer(addr, t);
            }
        }

        public static Delegate GetDelegateFromIntPtr(IntPtr address, Type t)
        {
            if (address == IntPtr.Zero)
            {
                return null;
            }
            else
            {
                return Marshal.GetDelegateForFunctionPointer(address, t);
            }
        }


        /// <summary>
        /// This overload widens the address with new IntPtr, so it only serves addresses that fit
        /// in 32 bits; zero still maps to null.
        /// </summary>
        public static Delegate GetDelegateFromIntPtr(Int32 address, Type t)
        {
            if (address == 0)
            {
                return null;
            }
            else
            {
                return Marshal.GetDelegateForFunctionPointer(new IntPtr(address),t);
            }
        }



    }

}


namespace System.Windows.Input.KeyEvent
{
    static class ReflectionExtensions
    {
        /// <summary>
        /// Returns the value of a field supporting non-public instances.
        /// Throws a FieldAccessException when the field is not found
        /// </summary>
        public static object GetFieldValue(this object instance, string fieldName)
        {
            Type type = instance.GetType();
            System.Reflection.FieldInfo fi = null;

            // Walks up the inheritance chain because GetField does not return private fields
            // declared on base classes; the first and most derived match wins.
            while (type != null)
            {
                fi = type.GetField(fieldName, System.Reflection.BindingFlags.NonPublic |
                                              System.Reflection.BindingFlags.Instance |
                                              System.Reflection.BindingFlags.Public);
                if (fi != null) break;
                type = type.BaseType;
            }
            if (fi == null) throw new FieldAccessException("Field " + fieldName + " was not found on type " + instance.GetType().ToString());

            return fi.GetValue(instance);
        }
    }

}
