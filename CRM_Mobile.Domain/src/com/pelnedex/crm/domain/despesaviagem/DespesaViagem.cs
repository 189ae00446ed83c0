/*
 * Maps one trip expense row: expense and trip ids, quantity, value, odometer, supplier, document,
 * date, currency and exchange rate, plus new/changed/deleted flags. Three lists hold attachments,
 * cost splits and Lei do Bem entries for the expense. Clone returns a shallow copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SQLite;
using com.pelnedex.crm.domain.despesaanexo;

namespace com.pelnedex.crm.domain.despesaviagem
{
    public class DespesaViagem
    {
        [PrimaryKey]
        [Column("IDDESPESAVIAGEM")]
        public long idDespesaViagem { get; set; }

        [Column("IDDESPESA")]
        public long idDespesa { get; set; }

        [Column("IDVIAGEM")]
        public long idViagem { get; set; }

        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }

        [Column("VALOR")]
        public decimal valor { get; set; }

        [Column("KM")]
        public decimal? kmAtual { get; set; }

        [Column("DESCRICAO")]
        public string despesa_descricao { get; set; }

        [Column("FORNECEDOR")]
        public string fornecedor { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("NUMERODOCUMENTO")]
        public string numeroDocumento { get; set; }

        [Column("DATA")]
        public DateTime? data { get; set; }

        [Column("MOEDA")]
        public string moeda { get; set; }

        /// <summary>
        /// The initializer gives new instances a rate of 1; DefaultValueAttribute is only metadata
        /// and assigns nothing itself.
        /// </summary>
        [Column("CAMBIO"), DefaultValueAttribute("1")]
        public decimal cambio { get; set; } = 1;

        [Column("RATEIOMANUAL")]
        public bool rateioManual { get; set; }

        [Column("NOVOFORNECEDOR")]
        public int novoFornecedor { get; set; }

        [Column("IDFORNECEDOR")]
        public long? idFornecedor { get; set; }

        [Column("DESCCIDADE")]
        public string desccidade { get; set; }

        [Column("IDCIDADE")]
        public long? idCidade { get; set; }

        public bool alterado { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public List<DespesaAnexo> listDespesaAnexo { get; set; }
        public List<RateioDespesaViagem> listRateioDespesaViagem { get; set; }
        public List<LeiDoBemDespesaViagem> listLeiDoBemDespesaViagem { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the copy shares the same three list objects
        /// with the original; adding to a list through one shows in the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
