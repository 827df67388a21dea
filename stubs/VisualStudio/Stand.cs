// Part of the stand-in for Visual Studio: a transparent proxy that stands for one or more COM
// interfaces and hands each call to the public member of the same name on a plain object. A member
// that the object lacks returns its type's default (S_OK for an HRESULT).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
    public sealed class Stand : RealProxy, IRemotingTypeInfo
    {
        private readonly object target;
        private readonly Type[] types;

        private Stand(Type type, object target, Type[] more) : base(type)
        {
            this.target = target;
            types = more.Concat(new[] { type }).ToArray();
        }

        /// <summary>A proxy of type T (castable to the other types too) whose calls go to target.</summary>
        public static T Of<T>(object target, params Type[] more)
        {
            return (T)new Stand(typeof(T), target, more).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        public bool CanCastTo(Type fromType, object o)
        {
            return types.Any(fromType.IsAssignableFrom);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            object[] args = call.Args;
            MethodInfo method = target.GetType().GetMethods()
                .FirstOrDefault(m => m.Name == call.MethodName && m.GetParameters().Length == args.Length);
            try
            {
                Type returns = ((MethodInfo)call.MethodBase).ReturnType;
                object result = method != null ? method.Invoke(target, args)
                              : returns.IsValueType && returns != typeof(void) ? Activator.CreateInstance(returns) : null;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
            catch (TargetInvocationException e)
            {
                return new ReturnMessage(e.InnerException, call);
            }
        }
    }
}
