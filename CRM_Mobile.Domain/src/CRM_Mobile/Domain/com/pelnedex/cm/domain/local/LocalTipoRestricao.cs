/*
 * A plain holder without sqlite-net attributes linking IDLocal to IDTipoRestricaoLocalParceiro
 * between two dates; the key starts at -1.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.local
{
    public class LocalTipoRestricao
    {
        public long IDLocalTipoRestricao { get; set; } = -1;

        public long IDLocal { get; set; }

        public long IDTipoRestricaoLocalParceiro { get; set; }

        public DateTime DataInicioVigencia { get; set; }

        /// <summary>
        /// DataFimVigencia is nullable while DataInicioVigencia is not, so a row can have a start
        /// with no end.
        /// </summary>
        public DateTime? DataFimVigencia { get; set; }

        public string ChaveERP { get; set; }

        public DateTime DataHoraCadastro { get; set; }

        /// <summary>
        /// Text kept beside the id; nothing here keeps the two in step.
        /// </summary>
        public string DescricaoTipoRestricaoParceiro { get; set; }
        
        public bool novo { get; set; }
        public bool alterado { get; set; }
        public bool excluido { get; set; }
    }

}
