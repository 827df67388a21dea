// Stand-in for System.AddIn's AddInAttribute, the one member of System.AddIn that is used here.
namespace System.AddIn
{
    /// <summary>Marks a class as an add-in with the given name.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
