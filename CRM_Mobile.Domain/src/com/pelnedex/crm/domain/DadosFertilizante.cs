/*
 * Plain container of decimal results for a fertilizer calculation, grouped into MAP, Densidade and
 * Gesso regions plus three ungrouped values. It has no SQLite attributes and no logic, so the code
 * that fills it decides every value. Every decimal starts at 0, and produtosForumula starts null
 * until assigned.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.domain
{
    public class DadosFertilizante
    {
        #region MAP

        public decimal resultado { get; set; }
        public decimal npk1 { get; set; }
        public decimal npk2 { get; set; }
        public decimal npk3 { get; set; }
        public decimal calcio { get; set; }
        public decimal enxofre { get; set; }
        public decimal oxido { get; set; }
        public decimal cloro { get; set; }
        public decimal carbonoOrganico { get; set; }
        public decimal equivalenteEmCarbonato { get; set; }
        public decimal carbonatoDeCacio_MAP_SAP { get; set; }
        public decimal quantidadeTotal { get; set; }
        public decimal relacaoCaloSupep { get; set; }
        public decimal relacaoCaloSuper { get; set; }
        
        #endregion


        /// <summary>
        /// These three values belong to none of the regions; region markers only group the source
        /// and change nothing at runtime.
        /// </summary>
        public decimal npkMenor { get; set; }
        public decimal gessoIdeal { get; set; }
        public decimal RelacaoS { get; set; }


        #region Densidade

        public decimal doseUreia { get; set; }
        public decimal doseKCl { get; set; }
        public decimal doseAtivo { get; set; }
        public decimal doseTotalMap { get; set; }
        public decimal doseGessoIdeal { get; set; }
        public decimal doseGessoGranulado { get; set; }
        public decimal doseGessoAgricola { get; set; }
        public decimal doseNpk { get; set; }
        public decimal doseTotal { get; set; }
        public decimal dosePureza { get; set; }
        public decimal enxofreResultado { get; set; }
        /// <summary>
        /// Holds Produto instances, whose equality compares idProduto, codigo and descricao
        /// together. The list is not created here, so callers must assign it before adding to it.
        /// </summary>
        public List<Produto> produtosForumula { get; set; }

        #endregion  


        #region Gesso

        public decimal MAPAtivo { get; set; }
        public decimal ForceCalculoDoMAP { get; set; }

        public decimal RelacaoCSupep { get; set; }
        public decimal RelacaoCSuper { get; set; }
        public decimal ResultadoQuantidadeTotal { get; set; }

        #endregion

    }
}
