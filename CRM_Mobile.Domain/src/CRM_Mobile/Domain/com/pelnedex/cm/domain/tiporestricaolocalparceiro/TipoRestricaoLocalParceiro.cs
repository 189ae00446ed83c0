/*
 * Plain object with no SQLite attributes. New instances start with Ativo true, the three ids at -1
 * and DataHoraCadastro at DateTime.MinValue. ToString shows Descricao.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.tiporestricaolocalparceiro
{
    public class TipoRestricaoLocalParceiro
    {
        public long IDTipoRestricaoLocalParceiro { get; set; } = -1;
        public bool Ativo { get; set; } = true;
        public long IDGrupoEmpresarial { get; set; } = -1;
        public long IDUsuarioCadastro { get; set; } = -1;

        public string Descricao { get; set; }
        public string ChaveERP { get; set; }
        public DateTime DataHoraCadastro { get; set; }
        public long Codigo { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
