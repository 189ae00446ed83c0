/*
 * Maps a freight price table row through sqlite-net: code, description, business group, validity
 * dates, an integer freight type and an optional link to a price table (IDTABELADEPRECO). ToString
 * gives the description.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.tabelaprecofrete
{
 
    public class TabelaPrecoFrete
    {
        /// <summary>
        /// Has no PrimaryKey attribute, so sqlite-net can read and insert rows but cannot update or
        /// delete them by object.
        /// </summary>
        [Column("IDTABELAPRECOFRETE")]
        public long idTabelaPrecoFrete
        {
            get;
            set;
        }
        [Column("CODIGO")]
        public decimal codigo
        {
            get;
            set;
        }
        [Column("DESCRICAO")]
        public string descricao
        {
            get;
            set;
        }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? idGrupoEmpresarial
        {
            get;
            set;
        }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia
        {
            get;
            set;
        }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia
        {
            get;
            set;
        }
        /// <summary>
        /// A plain int that defaults to 0 when unset, while the group, dates and price-table link
        /// are nullable.
        /// </summary>
        [Column("TIPOFRETE")]
        public int tipoFrete
        {
            get;
            set;
        }
        [Column("IDTABELADEPRECO")]
        public long? idTabelaDePreco
        {
            get;
            set;
        }

        public override string ToString()
        {
            return this.descricao;
        }
    }
}
