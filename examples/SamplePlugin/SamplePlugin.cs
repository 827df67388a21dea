using System.AddIn;
using DalraBex.Extensions.SDK;

namespace SamplePlugin
{
    /// <summary>The plainest DalraBex plug-in: an independent view marked as an add-in.</summary>
    [AddIn("Sample Plugin")]
    public class SamplePlugin : IndependentView
    {
    }
}
