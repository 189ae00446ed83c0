using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container.MultiClassificacaoParceiro
{
    public class ConteinerListClassificacaoParceiro
    {
        public List<ParceiroClassificacaoParceiro> ListParceiro { get; set; }
        public List<ParceiroClassificacao> ListParceiroClassificacao { get; set; }
    }
}
