/*
 * Holds the inputs for an upload: a culture name, a Safra id, a file path and a list of map type
 * names.
 */
using System.Collections.Generic;

namespace CRM.Integracao.TorlaRen.Models
{
    public class UploadDc
    {
        public string CulturaNome { get; set; }
        public long SafraId { get; set; }
        public string PathFile { get; set; }
        public List<string> TiposMapas { get; set; }
    }
}
