/*
 * Loads an assembly file and resolves a type by its full name. The constructor builds one instance
 * and finds a public method on it, so ExecMethod can call that method again and again. Call
 * instead makes a one-off call of a public static method.
 */
using System;
using System.IO;
using System.Reflection;

namespace WebCore.Utils
{
    public class AssemblyCaller:Assembly
    {
        public string ClassName { get; set; }
        public string MethodName { get; set; }
        public object Instance { get; private set; }
        public Type InstanceType { get; private set; }
        public MethodInfo Method { get; private set; }
        private readonly Assembly _asm;

        public AssemblyCaller(string path, string className, string methodName)
        {
            // The file is checked first, so a wrong path gives a clear message.
            if (!File.Exists(path)) { throw new FileNotFoundException($"Assembly file '{path}' not found"); }
            _asm = LoadFile(path);
            InstanceType = _asm.GetType(className);
            if (InstanceType == null) { throw new TypeLoadException($"Object '{className}' not found in '{path}'."); }
            // The type needs a parameterless constructor.
            Instance = Activator.CreateInstance(InstanceType);
            Method = InstanceType.GetMethod(methodName);
            if (Method == null) { throw new MissingMethodException($"Method '{methodName}' not found in class '{className}'"); }

        }

        public object ExecMethod(params object[] parameters)
        {            
            // Arguments must match the method's signature; an exception thrown inside the method
            // comes wrapped in TargetInvocationException.
            return Method.Invoke(Instance, parameters);
        }
        public static object Call(string path, string className, string methodName = null, params object[] methodParams)
        {
            try
            {
                Assembly asm = LoadFile(path);
                if (asm == null) { throw new FileNotFoundException(message: $"Assembly {path} not found."); }
                Type classType = asm.GetType(className);
                if (classType == null) { throw new TypeLoadException(message: $"Object {className} not found in {path}."); }
                MethodInfo method = classType.GetMethod(methodName);
                if (method == null) { throw new MissingMethodException(className: className, methodName: methodName); }
                // A null target means only static methods can be called this way.
                return method.Invoke(null, methodParams);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
