/*
 * Holds a document with int and Guid keys and a name, and has no behavior.
 */
using System;

namespace DORSANEX.AssetsModel
{
    public class DocumentModel
    {
        public int DocumentID { get; set; }
        public Guid GDocumentID { get; set; }
        public string DocumentName { get; set; }
    }
}
