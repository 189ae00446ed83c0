/*
 * Carries one service row of an attendance for a report through SQLite-net column mappings. Every
 * column name and property name here reappears in ServicoAtendimento, so the same result columns
 * can fill either class. The class has no access modifier, so only its own assembly can use it.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.relatorio
{
    /// <summary>
    /// Monta os tipos de servico do relatorio
    /// </summary>
    class SOLMERA
    {
        [PrimaryKey, Column("IDSERVICOATENDIMENTO")]
        public long? idServicoAtendimento { get; set; }

        [Column("IDSERVICO")]
        public long idServico { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [Column("IDSAFRA")]
        public long? idSafra { get; set; }

        [Column("TEMPO")]
        public string tempo { get; set; }

        /// <summary>
        /// CHECK and UPDATE are SQLite keywords, so hand-written SQL that names these columns has
        /// to quote them.
        /// </summary>
        [Column("CHECK")]
        public Boolean check { get; set; }

        [Column("REQUERSAFRA")]
        public Boolean requerSafra { get; set; }

        [Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

        [Column("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }

        [Column("SERVICO_DESCRICAO")]
        public string servico_descricao { get; set; }

        [Column("UPDATE")]
        public Boolean update { get; set; }

        [Column("ATIVO")]
        public Boolean servicoAtivo { get; set; }

        /// <summary>
        /// These three flags carry no Column attribute and are independent booleans, so any
        /// combination, all true included, can occur.
        /// </summary>
        public Boolean alterado { get; set; }
        public Boolean excluido { get; set; }
        public Boolean novo { get; set; }

        public override string ToString()
        {
            return servico_descricao;
        }
    }

}
