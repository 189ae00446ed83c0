/*
 * Holds a partner reference with name, phone, fax, informant and concept, and can carry one bank
 * and one commercial reference object beside it, plus change flags.
 */
using System;
using com.pelnedex.crm.domain.referenciabancaria;
using com.pelnedex.crm.domain.referenciacomercial;
using SQLite;

namespace com.pelnedex.crm.domain.referencia
{
    public class Referencia
    {
        public Referencia()
        {

        }

        [PrimaryKey]
        [Column("IDREFERENCIA")]
        public long Idreferencia { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("TELEFONE")]
        public string Telefone { get; set; }

        [Column("FAX")]
        public string Fax { get; set; }

        [Column("INFORMANTE")]
        public string Informante { get; set; }

        [Column("CONCEITO")]
        public string Conceito { get; set; }

        [Column("IDPARCEIRO")]
        public long Idparceiro { get; set; }

        [Column("DATAALTERACAO")]
        public DateTime? Dataalteracao { get; set; }

        /// <summary>
        /// referenciabancaria and referenciacomercial have no Column attribute and hold whole
        /// objects; they stay null until assigned.
        /// </summary>
        public ReferenciaBancaria referenciabancaria { get; set; }

        public ReferenciaComercial referenciacomercial { get; set; }

        /// <summary>
        /// novo, excluido and alterado are plain flags this class never sets itself.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
