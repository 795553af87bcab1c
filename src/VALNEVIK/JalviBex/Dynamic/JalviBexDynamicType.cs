/*
 * Builds, once per T, a sealed class at run time that implements interface T and every interface
 * it inherits, then hands out instances of it. NewInstance forces a thread-safe lazy value whose
 * factory, BuildType, lays out public properties through DefineProperty, maps the rest through
 * DefineExplicitMethod and DefineIndexer, and emits a constructor that fills collection and amount
 * fields. Every T shares the dynamic module, lock and name set in JalviBexDynamicModule, so builds
 * for different interfaces run one at a time. A class T skips generation and is created directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using VALNEVIK.Huxley.API.Core;

namespace VALNEVIK.JalviBex.Dynamic
{
    /// <summary>
    /// Creates instances of runtime-generated classes that implement an interface and every interface it inherits.
    /// </summary>
    /// <typeparam name="T">The interface to implement, or the class to create.</typeparam>
    public static class JalviBexDynamicType<T> where T : class
    {
        /// <summary>
        /// Virtual, Final and NewSlot make a public method a sealed virtual slot that can implement
        /// an interface method; SpecialName marks it as a property accessor.
        /// </summary>
        private const MethodAttributes PublicAccessor = MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.Final
            | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.NewSlot;

        /// <summary>
        /// Private, sealed virtual methods reachable only through their interface, bound to it by
        /// DefineMethodOverride.
        /// </summary>
        private const MethodAttributes ExplicitMember = MethodAttributes.Private | MethodAttributes.Virtual | MethodAttributes.Final
            | MethodAttributes.HideBySig | MethodAttributes.NewSlot;

        /// <summary>
        /// ExecutionAndPublication runs BuildType at most once per closed T even when threads race;
        /// if it throws, the exception is cached and every later NewInstance call rethrows it.
        /// </summary>
        private static readonly Lazy<Type> GeneratedType = new Lazy<Type>(BuildType, LazyThreadSafetyMode.ExecutionAndPublication);

        /// <summary>
        /// Returns a new instance of a generated class that implements <typeparamref name="T"/>. Every interface property
        /// becomes a public auto-property with a getter and a setter (also usable through <c>dynamic</c>), collection
        /// properties start as empty <see cref="List{T}"/> or <see cref="Dictionary{TKey,TValue}"/> instances, owned
        /// values (an amount) start as new instances, a read-only property that only widens another's type reads that
        /// property, and interface methods throw <see cref="NotSupportedException"/>. A class gives a new instance of itself.
        /// </summary>
        /// <returns>A new instance implementing <typeparamref name="T"/>.</returns>
        public static T NewInstance()
        {
            // For a generated type this runs the constructor from DefineConstructor; for a class
            // T, Activator needs a public parameterless constructor.
            return (T)Activator.CreateInstance(GeneratedType.Value);
        }

        private static Type BuildType()
        {
            Type root = typeof(T);
            // A class needs no generated type, so NewInstance creates T itself.
            if (!root.IsInterface)
            {
                return root;
            }

            // An interface's GetProperties returns only its own members, so all inherited
            // interfaces are gathered here, with root first and duplicates dropped.
            var interfaces = new[] { root }.Concat(root.GetInterfaces()).Distinct().ToList();
            // Taken before touching the shared module or the used-name set.
            lock (JalviBexDynamicModule.SyncRoot)
            {
                // The name is made unique by UniqueName, so two interfaces that sanitize to the
                // same text still get separate types.
                TypeBuilder typeBuilder = JalviBexDynamicModule.Module.DefineType(
                    JalviBexDynamicModule.UniqueName("JalviBexDynamic_" + Sanitize(root.ToString())),
                    TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Sealed | TypeAttributes.BeforeFieldInit,
                    typeof(object));
                // Collects every backing field in definition order; DefineConstructor walks this
                // list to initialize them.
                var fields = new List<FieldBuilder>();
                // One public property per name: the first definition of a name wins, and later
                // clashes get interface-prefixed implementations instead.
                var publicProperties = new Dictionary<string, (Type Type, FieldBuilder Field, MethodBuilder Getter, MethodBuilder Setter)>();

                // Settable properties are laid out first, so that a read-only property of the same name
                // that only widens the type (IEnumerable Lines over IList<TLine> Lines) reads their field.
                foreach (PropertyInfo property in interfaces.SelectMany(a => a.GetProperties())
                    .Where(p => p.SetMethod != null && !p.SetMethod.IsStatic && p.GetIndexParameters().Length == 0))
                {
                    // Only the first settable property of a name becomes public; a later settable
                    // one of another type is handled below with its own explicit property.
                    if (!publicProperties.ContainsKey(property.Name))
                    {
                        publicProperties.Add(property.Name, DefineProperty(typeBuilder, fields, property.Name, property.PropertyType, null));
                    }
                }

                // Every interface is declared as implemented, root first, before its members are
                // mapped.
                foreach (Type iface in interfaces)
                {
                    typeBuilder.AddInterfaceImplementation(iface);
                    // GetMethod ?? SetMethod handles properties that have only one accessor when
                    // filtering out statics.
                    foreach (PropertyInfo property in iface.GetProperties().Where(p => !(p.GetMethod ?? p.SetMethod).IsStatic))
                    {
                        // Indexers get stub implementations and never enter publicProperties.
                        if (property.GetIndexParameters().Length > 0)
                        {
                            DefineIndexer(typeBuilder, iface, property);
                            continue;
                        }

                        // A name seen for the first time gets a public property with both
                        // accessors, even when this interface declares only a getter.
                        if (!publicProperties.TryGetValue(property.Name, out var implementation))
                        {
                            implementation = DefineProperty(typeBuilder, fields, property.Name, property.PropertyType, null);
                            publicProperties.Add(property.Name, implementation);
                        }
                        else if (implementation.Type != property.PropertyType && property.SetMethod == null
                            && property.PropertyType.IsAssignableFrom(implementation.Type))
                        {
                            // No new field is made here: the explicit getter reads the public
                            // property's field, so a value set through the public property is what
                            // this interface returns, and continue skips the accessor mapping
                            // below.
                            FieldBuilder field = implementation.Field;
                            DefineExplicitMethod(typeBuilder, iface, property.GetMethod, il =>
                            {
                                il.Emit(OpCodes.Ldarg_0);
                                il.Emit(OpCodes.Ldfld, field);
                                il.Emit(OpCodes.Ret);
                            });
                            continue;
                        }
                        else if (implementation.Type != property.PropertyType)
                        {
                            // Any other type clash gets its own field and a property named after
                            // the interface, so this interface's value is kept apart from the
                            // public one.
                            implementation = DefineProperty(typeBuilder, fields, property.Name, property.PropertyType, iface);
                        }

                        // An explicit override maps the interface getter to the chosen
                        // implementation, covering both public and interface-prefixed getters.
                        if (property.GetMethod != null)
                        {
                            typeBuilder.DefineMethodOverride(implementation.Getter, property.GetMethod);
                        }

                        // A setter with no required modifier on its return matches the plain void
                        // setter that DefineProperty made.
                        if (property.SetMethod != null && property.SetMethod.ReturnParameter.GetRequiredCustomModifiers().Length == 0)
                        {
                            typeBuilder.DefineMethodOverride(implementation.Setter, property.SetMethod);
                        }
                        else if (property.SetMethod != null)
                        {
                            // An init accessor carries a modreq, so it gets its own explicit setter over the same field.
                            FieldBuilder field = implementation.Field;
                            DefineExplicitMethod(typeBuilder, iface, property.SetMethod, il =>
                            {
                                il.Emit(OpCodes.Ldarg_0);
                                il.Emit(OpCodes.Ldarg_1);
                                il.Emit(OpCodes.Stfld, field);
                                il.Emit(OpCodes.Ret);
                            });
                        }
                    }

                    // Add and remove are empty, so handlers are dropped and never called.
                    foreach (EventInfo eventInfo in iface.GetEvents())
                    {
                        EventBuilder eventBuilder = typeBuilder.DefineEvent(iface + "." + eventInfo.Name, EventAttributes.None, eventInfo.EventHandlerType);
                        eventBuilder.SetAddOnMethod(DefineExplicitMethod(typeBuilder, iface, eventInfo.AddMethod, il => il.Emit(OpCodes.Ret)));
                        eventBuilder.SetRemoveOnMethod(DefineExplicitMethod(typeBuilder, iface, eventInfo.RemoveMethod, il => il.Emit(OpCodes.Ret)));
                    }

                    // IsSpecialName drops accessors, already handled above; IsAbstract leaves
                    // interface methods that have a body to that body.
                    foreach (MethodInfo method in iface.GetMethods().Where(m => !m.IsSpecialName && m.IsAbstract && !m.IsStatic))
                    {
                        DefineExplicitMethod(typeBuilder, iface, method, il =>
                        {
                            // The message text is fixed when the type is built.
                            il.Emit(OpCodes.Ldstr, "The method " + iface + "." + method.Name + " is not supported by a dynamic instance.");
                            il.Emit(OpCodes.Newobj, typeof(NotSupportedException).GetConstructor(new[] { typeof(string) }));
                            il.Emit(OpCodes.Throw);
                        });
                    }
                }

                // Defined last, once every field is in the list.
                DefineConstructor(typeBuilder, fields);
                return typeBuilder.CreateType();
            }
        }

        /// <summary>
        /// With no explicitInterface the accessors are public and match by name; otherwise the
        /// field, accessors and property names carry the interface's full name as a prefix and the
        /// accessors are private.
        /// </summary>
        private static (Type Type, FieldBuilder Field, MethodBuilder Getter, MethodBuilder Setter) DefineProperty(
            TypeBuilder typeBuilder, List<FieldBuilder> fields, string name, Type type, Type explicitInterface)
        {
            string prefix = explicitInterface == null ? string.Empty : explicitInterface + ".";
            // ExplicitMember lacks SpecialName, so it is added for accessors.
            MethodAttributes attributes = explicitInterface == null ? PublicAccessor : ExplicitMember | MethodAttributes.SpecialName;
            FieldBuilder field = typeBuilder.DefineField("<" + prefix + name + ">k__BackingField", type, FieldAttributes.Private);
            fields.Add(field);

            MethodBuilder getter = typeBuilder.DefineMethod(prefix + "get_" + name, attributes, type, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);

            // A null return type defines a void setter taking one value.
            MethodBuilder setter = typeBuilder.DefineMethod(prefix + "set_" + name, attributes, null, new[] { type });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);

            // Links both accessors so reflection and dynamic binding see a property, not just two
            // methods.
            PropertyBuilder property = typeBuilder.DefineProperty(prefix + name, PropertyAttributes.None, type, null);
            property.SetGetMethod(getter);
            property.SetSetMethod(setter);
            return (type, field, getter, setter);
        }

        /// <summary>
        /// Indexers store nothing: the getter returns the default of the property type and the
        /// setter discards the value.
        /// </summary>
        private static void DefineIndexer(TypeBuilder typeBuilder, Type iface, PropertyInfo indexer)
        {
            Type[] indexTypes = indexer.GetIndexParameters().Select(p => p.ParameterType).ToArray();
            PropertyBuilder property = typeBuilder.DefineProperty(iface + "." + indexer.Name, PropertyAttributes.None, indexer.PropertyType, indexTypes);
            if (indexer.GetMethod != null)
            {
                property.SetGetMethod(DefineExplicitMethod(typeBuilder, iface, indexer.GetMethod, il =>
                {
                    // Initobj on a local gives zeroed contents for a value type and null for a
                    // reference type, so one body serves both.
                    LocalBuilder result = il.DeclareLocal(indexer.PropertyType);
                    il.Emit(OpCodes.Ldloca, result);
                    il.Emit(OpCodes.Initobj, indexer.PropertyType);
                    il.Emit(OpCodes.Ldloc, result);
                    il.Emit(OpCodes.Ret);
                }));
            }

            if (indexer.SetMethod != null)
            {
                property.SetSetMethod(DefineExplicitMethod(typeBuilder, iface, indexer.SetMethod, il => il.Emit(OpCodes.Ret)));
            }
        }

        /// <summary>
        /// Defines a private method named after the interface and method, gives it the interface
        /// method's exact signature, emits the body and binds it as the override.
        /// </summary>
        private static MethodBuilder DefineExplicitMethod(TypeBuilder typeBuilder, Type iface, MethodInfo method, Action<ILGenerator> emitBody)
        {
            MethodAttributes attributes = ExplicitMember | (method.IsSpecialName ? MethodAttributes.SpecialName : 0);
            MethodBuilder builder = typeBuilder.DefineMethod(iface + "." + method.Name, attributes);
            if (method.IsGenericMethodDefinition)
            {
                builder.DefineGenericParameters(method.GetGenericArguments().Select(a => a.Name).ToArray());
            }

            ParameterInfo[] parameters = method.GetParameters();
            // Required and optional custom modifiers are copied so the signature matches exactly,
            // including the modreq on an init accessor.
            builder.SetSignature(
                method.ReturnType,
                method.ReturnParameter.GetRequiredCustomModifiers(),
                method.ReturnParameter.GetOptionalCustomModifiers(),
                parameters.Select(p => p.ParameterType).ToArray(),
                parameters.Select(p => p.GetRequiredCustomModifiers()).ToArray(),
                parameters.Select(p => p.GetOptionalCustomModifiers()).ToArray());
            emitBody(builder.GetILGenerator());
            typeBuilder.DefineMethodOverride(builder, method);
            return builder;
        }

        /// <summary>
        /// Calls the object constructor, then visits fields in definition order; fields that are
        /// neither collections nor amounts keep their default of null or zero.
        /// </summary>
        private static void DefineConstructor(TypeBuilder typeBuilder, List<FieldBuilder> fields)
        {
            ILGenerator il = typeBuilder.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Call, typeof(object).GetConstructor(Type.EmptyTypes));
            foreach (FieldBuilder field in fields)
            {
                Type collectionType = GetCollectionType(field.FieldType);
                if (collectionType != null)
                {
                    il.Emit(OpCodes.Ldarg_0);
                    // Each instance gets its own empty collection; none are shared between
                    // instances.
                    il.Emit(OpCodes.Newobj, collectionType.GetConstructor(Type.EmptyTypes));
                    il.Emit(OpCodes.Stfld, field);
                }
                else if (IsOwnedValue(field.FieldType))
                {
                    il.Emit(OpCodes.Ldarg_0);
                    // Resolved when the constructor runs, so each instance gets a fresh amount,
                    // and that amount type's class is built on its first use.
                    il.Emit(OpCodes.Call, typeof(JalviBexDynamicType<>).MakeGenericType(field.FieldType).GetMethod(nameof(NewInstance)));
                    il.Emit(OpCodes.Stfld, field);
                }
            }

            il.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// A value the entity owns: an amount that is changed in place (a line's Amount.Value). It starts
        /// as a new instance, as a list does.
        /// </summary>
        private static bool IsOwnedValue(Type type)
        {
            // Only an interface type deriving from IMutableAmount qualifies; a class-typed amount
            // field stays null.
            return type.IsInterface && typeof(IMutableAmount).IsAssignableFrom(type);
        }

        /// <summary>
        /// Maps a field type to the concrete type to construct, or null to leave it unset:
        /// IList&lt;Line&gt; gives List&lt;Line&gt;, IReadOnlyDictionary&lt;string, int&gt; gives
        /// Dictionary&lt;string, int&gt;, and ISet&lt;T&gt; or string gives null.
        /// </summary>
        private static Type GetCollectionType(Type type)
        {
            // The non-generic collection interfaces get a List<object>.
            if (type == typeof(IList) || type == typeof(ICollection) || type == typeof(IEnumerable))
            {
                return typeof(List<object>);
            }

            if (!type.IsGenericType)
            {
                return null;
            }

            Type definition = type.GetGenericTypeDefinition();
            Type[] arguments = type.GetGenericArguments();
            // IEnumerable<char> is left null, so a text-like sequence is not turned into a list of
            // characters.
            if (definition == typeof(List<>) || definition == typeof(IList<>) || definition == typeof(ICollection<>)
                || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>)
                || (definition == typeof(IEnumerable<>) && arguments[0] != typeof(char)))
            {
                return typeof(List<>).MakeGenericType(arguments);
            }

            if (definition == typeof(Dictionary<,>) || definition == typeof(IDictionary<,>) || definition == typeof(IReadOnlyDictionary<,>))
            {
                return typeof(Dictionary<,>).MakeGenericType(arguments);
            }

            return null;
        }

        /// <summary>
        /// Replaces each character that is not a letter or digit with an underscore and trims
        /// trailing underscores: "IList`1[Item]" becomes "IList_1_Item".
        /// </summary>
        private static string Sanitize(string name)
        {
            var builder = new StringBuilder(name.Length);
            foreach (char c in name)
            {
                builder.Append(char.IsLetterOrDigit(c) ? c : '_');
            }

            return builder.ToString().TrimEnd('_');
        }
    }

    /// <summary>
    /// The dynamic assembly and module shared by every <see cref="JalviBexDynamicType{T}"/>.
    /// </summary>
    internal static class JalviBexDynamicModule
    {
        /// <summary>
        /// Guards Module and UsedNames, both shared by every T's build.
        /// </summary>
        internal static readonly object SyncRoot = new object();

        /// <summary>
        /// One run-only dynamic assembly holds every generated type for the life of the process.
        /// </summary>
        internal static readonly ModuleBuilder Module = AssemblyBuilder
            .DefineDynamicAssembly(new AssemblyName("VALNEVIK.JalviBex.Dynamic.Generated"), AssemblyBuilderAccess.Run)
            .DefineDynamicModule("VALNEVIK.JalviBex.Dynamic.Generated");

        /// <summary>
        /// Holds every type name already handed out; it only grows.
        /// </summary>
        private static readonly HashSet<string> UsedNames = new HashSet<string>();

        /// <summary>
        /// Must be called under SyncRoot; "X" comes back as "X" the first time, then "X_2", then
        /// "X_3".
        /// </summary>
        internal static string UniqueName(string name)
        {
            string candidate = name;
            for (int i = 2; !UsedNames.Add(candidate); i++)
            {
                candidate = name + "_" + i;
            }

            return candidate;
        }
    }
}
