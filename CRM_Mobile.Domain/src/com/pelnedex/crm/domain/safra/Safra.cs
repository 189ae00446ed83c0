/*
 * Describes a crop season read through SQLite-net: its dates, crop, measurement unit IDs with
 * their abbreviations, and numeric settings for editing and locking. Each Column attribute names
 * the result column that fills its property. Properties without one are matched by their own
 * names, and Ignore-marked ones are skipped. ToString and the nome alias both expose descricao, so
 * a list bound to these objects shows the description.
 */
using System;
using SQLite;


namespace com.pelnedex.crm.domain.safra
{
    public class Safra
    {
        [SQLite.Column("CODIGO")]
        public int codigo { get; set; }

        [SQLite.Column("DATAINICIO")]
        public DateTime? dataInicio { get; set; }

        [SQLite.Column("DATAFIM")]
        public DateTime? dataFim { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// Alias that reads and writes descricao; it is excluded from mapping, so no second copy is
        /// ever stored.
        /// </summary>
        [Ignore]
        public string nome { get { return descricao; } set { descricao = value; } }

		[SQLite.Column("IDSAFRA")]
		public long idSafra { get; set; }

        [SQLite.Column("CHECK")]
        public Boolean check { get; set; }

        [SQLite.Column("ATIVO")]
        public Boolean ativo { get; set; }

        [SQLite.Column("IDCULTURA")]
        public Nullable<long> idCultura { get; set; }

        [SQLite.Column("CULTURA_DESCRICAO")]
        public string cultura_descricao { get; set; }

        [SQLite.Column("DATALIMITEINSUMOS")]
        public DateTime? dataLimiteInsumos { get; set; }

        [SQLite.Column("DATALIMITEATIVIDADES")]
        public DateTime? dataLimiteAtividades { get; set; }

        [SQLite.Column("BLOQUEARINSUMOS")]
        public decimal? bloquearInsumos { get; set; }

        //UNIDADE DE MEDIDA DO ESPAÇAMENTO
        [SQLite.Column("IDUNIDADEMEDIDAESPACAMENTO")]
        public long? idUnidMedEspacamento { get; set; }

        //UNIDADE DE MEDIDA DA PRODUTIVIDADE
        [SQLite.Column("IDUNIDADEMEDIDAPRODUTIVIDADE")]
        public long? idUnidMedProdutividade { get; set; }

        //UNIDADE DE MEDIDA DA SEMEADURA
        [SQLite.Column("IDUNIDADEMEDIDASEMEADURA")]
        public long? idUnidMedSemeadura { get; set; }

        //UNIDADE DE MEDIDA DA SEMEADURA ÁREA
        [SQLite.Column("IDUNIDADEMEDIDASEMEADURAAREA")]
        public long? idUnidMedSemeaduraArea { get; set; }


        [SQLite.Column("SIGLAESPACAMENTO")]
        public string siglaUnidMedEspacamento { get; set; }

        [SQLite.Column("SIGLAPRODUTIVIDADE")]
        public string siglaUnidMedProdutividade { get; set; }

        [SQLite.Column("SIGLASEMEADURA")]
        public string siglaUnidMedSemeadura { get; set; }

        [SQLite.Column("SIGLASEMEADURAAREA")]
        public string siglaUnidMedSemeaduraArea { get; set; }

		/// <summary>
		/// These six settings are decimals, not bools, so code reading them compares numbers; a
		/// non-nullable decimal left unfilled stays 0.
		/// </summary>
		[SQLite.Column("EDITARNIVELTECNOLOGICO")]
		public decimal EditarNivelTecnologico { get; set; }

		[SQLite.Column("EDITARAREA")]
		public decimal EditarArea { get; set; }

		[SQLite.Column("TRAVARVALORPLANOINSUMO")]
		public decimal TravarValorPlanoInsumo { get; set; }

		[SQLite.Column("TRAVARVALORTOTALINSUMO")]
		public decimal TravarValorTotalInsumo { get; set; }

		[SQLite.Column("EDITARPOTENCIALCOMPRA")]
		public decimal EditarPotencialCompra { get; set; }

		[SQLite.Column("EDITARPRODUTIVIDADEPREVISTA")]
		public decimal EditarProdutividadePrevista { get; set; }


		/// <summary>
		/// This column name is lowercase unlike the rest; SQLite treats column names without regard
		/// to case, so it still matches an uppercase column.
		/// </summary>
		[SQLite.Column("limiteinclusaoplanosafra")]
		public DateTime? LimiteInclusaoPlanoSafra { get; set; }

		/// <summary>
		/// CulturaPerene and NomenclaturaAreaPlanoSafra carry no Column attribute, so they map
		/// under their property names, and an unfilled int reads 0.
		/// </summary>
		public int CulturaPerene { get; set; }

		public string NomenclaturaAreaPlanoSafra { get; set; }
		public override string ToString()
        {
            return descricao;
        }

    }
}
