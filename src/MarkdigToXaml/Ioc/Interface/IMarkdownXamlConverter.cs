using System.Windows.Documents;

namespace MarkdigToXaml.Ioc.Interface
{
    public interface IMarkdownXamlConverter
    {
        FlowDocument Convert(string markdown, IFlowDocumentStyle style);
    }
}
