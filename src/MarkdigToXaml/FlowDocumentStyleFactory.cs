using System;
using System.Windows;
using MarkdigToXaml.Ioc.Interface;

namespace MarkdigToXaml
{
    public class FlowDocumentStyleFactory : IFlowDocumentStyleFactory
    {
        public IFlowDocumentStyle Create(string uri)
        {
            return new FlowDocumentStyle(new ResourceDictionary { Source = new Uri(uri, UriKind.Absolute) });
        }
    }
}
