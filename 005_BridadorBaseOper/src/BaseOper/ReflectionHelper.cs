/*
 * Finds a method by assembly, type name and parameter types and invokes it, returning the method's
 * result or null. LoadAssembly first reuses an assembly already loaded in the AppDomain whose
 * simple name matches, and only otherwise loads a file. Missing methods and every exception are
 * written through BaseServerDebug instead of being thrown.
 */
using System;
using System.IO;
using System.Reflection;
using Bridador.ServerDebugOper;

namespace Bridador.BaseOper
{
    /// <summary>
    /// 反射调用
    /// </summary>
    public class ReflectionHelper
    {
        /// <summary>
        /// 从程序集（文件名或已加载的程序集名）中找到类，按参数类型找到方法并调用；静态方法直接调用，实例方法先创建类的实例。
        /// 程序集、类或方法名为空或找不到时返回null
        /// </summary>
        public static object ExecuteMethodByReflection(string strDllName, string strClassName, string strMethodName, Type[] types, object[] objParams)
        {
            if (string.IsNullOrWhiteSpace(strDllName) || string.IsNullOrWhiteSpace(strClassName) || string.IsNullOrWhiteSpace(strMethodName))
            {
                return null;
            }
            try
            {
                Assembly asm = LoadAssembly(strDllName);
                Type type = asm == null ? null : asm.GetType(strClassName);
                // The types array chooses among overloads, and only public methods are found by
                // this GetMethod overload.
                MethodInfo method = type == null ? null : type.GetMethod(strMethodName, types);
                if (method == null)
                {
                    BaseServerDebug.yDebugStrTime(string.Format("没有找到方法：{0}.{1}.{2}", strDllName, strClassName, strMethodName));
                    return null;
                }
                // An instance method needs a public parameterless constructor, and every call
                // creates a fresh instance.
                object objTarget = method.IsStatic ? null : Activator.CreateInstance(type);
                // A void method also returns null here, so callers cannot tell it apart from a
                // failure. Exceptions thrown inside the method arrive wrapped and are caught
                // below.
                return method.Invoke(objTarget, objParams);
            }
            catch (Exception ex)
            {
                BaseServerDebug.yDebugStrTime(ex.ToString());
                return null;
            }
        }

        private static Assembly LoadAssembly(string strDllName)
        {
            // 程序集名里可有点（Bridador.BaseStat），只去掉.dll后缀
            string strName = Path.GetFileName(strDllName);
            // For example, "lib\Bridador.BaseStat.dll" becomes the name "Bridador.BaseStat", which
            // is then matched case-insensitively against loaded assemblies.
            if (strName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                strName = strName.Substring(0, strName.Length - 4);
            }
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(asm.GetName().Name, strName, StringComparison.OrdinalIgnoreCase))
                {
                    return asm;
                }
            }
            // A relative path is resolved against the application base directory, not the current
            // directory.
            string strFile = Path.IsPathRooted(strDllName) ? strDllName : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDllName);
            // ".dll" is appended only when the given path does not exist and lacks that extension,
            // so "Foo" is tried as "Foo.dll".
            if (!File.Exists(strFile) && !strFile.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
            {
                strFile += ".dll";
            }
            return File.Exists(strFile) ? Assembly.LoadFrom(strFile) : null;
        }
    }
}
