/*
 * Maps one row of a financing-mode table through sqlite-net attributes, exposing the description
 * under two property names and returning it from ToString.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.modalidadefinanciamento
{
    public class ModalidadeFinanciamento
    {
        [Column("IDMODALIDADEFINANCIAMENTO")]
        public long idModalidadeFinanciamento { get; set; }
        [Column("CODIGO")]
        public decimal codigo { get; set; }
        [Column("DESCRICAO")]
        public String descricao { get; set; }

        /// <summary>
        /// Marked Ignore, so only the lowercase property maps DESCRICAO. Both names read and write
        /// the same value.
        /// </summary>
        [Ignore]
        public String Descricao { get { return descricao; } set { descricao = value; } }
        [Column("IDGRUPOEMPRESARIAL")]
        public long idGrupoEmpresarial { get; set; }
        [Column("ATIVO")]
        public decimal ativo { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
