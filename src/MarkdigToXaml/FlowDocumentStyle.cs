using System;
using System.Windows;
using MarkdigToXaml.Ioc.Interface;

namespace MarkdigToXaml
{
    public class FlowDocumentStyle : IFlowDocumentStyle
    {
        public FlowDocumentStyle(ResourceDictionary resources)
        {
            Resources = resources;
        }

        public event Action<Uri> HyperlinkClicked;

        public ResourceDictionary Resources { get; }

        public void OnHyperlinkClicked(Uri uri)
        {
            HyperlinkClicked?.Invoke(uri);
        }
    }
}
