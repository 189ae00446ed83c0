/*
 * Reads activity-frequency records for grids and detail lists. Each method opens its own ISQLQuery
 * from Contexto.Util on the DAO's TransactionDB, sets the SQL text and maps the rows into
 * ContainerBuscaFrequenciaDeAtividades. The lists form a chain of keys. A frequency row's
 * IDFREQUENCIADEATIVIDADES filters the partner activities. An activity's
 * IDFREQUENCIADEATIVIDADESDOPARCEIRO filters the billing places. A billing place's
 * IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO filters its products. Every query is a SELECT,
 * and all of them share one container type, so each query fills only the columns it selects.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class ContainerBuscaFrequenciaDeAtividadesDAO : AbstractDAO<ContainerBuscaFrequenciaDeAtividades>
	{

		/// <summary>
		/// Both arguments are optional and go straight to the AbstractDAO constructor. Every query
		/// below runs on this.TransactionDB, so a caller that passes a transaction makes these
		/// reads use it.
		/// </summary>
		public ContainerBuscaFrequenciaDeAtividadesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
			: base(TransactionDB, Controller)
		{
		}

		/// <summary>
		/// Lists every frequency record with its partner's DESCRICAO under the alias
		/// PARCEIRODESCRICAO. The inner JOIN drops frequency rows whose IDPARCEIRO has no PARCEIRO
		/// row. Unlike the Web variant, no branch filter is applied.
		/// </summary>
		public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListParaGridFrequenciaDeAtividadesAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT FAT.IDFREQUENCIADEATIVIDADES,
                            FAT.LIMITEDEDIASPARAREPROGRAMACAO,
                            PAR.DESCRICAO AS PARCEIRODESCRICAO,
                            PAR.IDPARCEIRO
                            FROM FREQUENCIADEATIVIDADES FAT
                            JOIN PARCEIRO PAR ON  FAT.IDPARCEIRO = PAR.IDPARCEIRO";

                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Same columns as the unfiltered grid, narrowed to partners whose DESCRICAO contains the
        /// argument anywhere in the text.
        /// </summary>
        public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListParaGridFrequenciaDeAtividadesIlikeDescricaoAsync(string IlikeDescricao = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT FAT.IDFREQUENCIADEATIVIDADES,
                            FAT.LIMITEDEDIASPARAREPROGRAMACAO,
                            PAR.DESCRICAO AS PARCEIRODESCRICAO,
                            PAR.IDPARCEIRO
                            FROM FREQUENCIADEATIVIDADES FAT
                            JOIN PARCEIRO PAR ON  FAT.IDPARCEIRO = PAR.IDPARCEIRO
                             WHERE  PAR.DESCRICAO  LIKE @ILIKEDESCRICAO";
                // The value is wrapped in wildcards, so "ABC" becomes "%ABC%". A null argument
                // concatenates as an empty string, giving "%%", which matches every non-null
                // description.
                oSQL.ParamByName["ILIKEDESCRICAO"] = "%" + IlikeDescricao + "%";

                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Differs from the other grid queries in two ways. The partner label comes from PAR.NOME
        /// rather than PAR.DESCRICAO. Only rows of the current branch come back, with
        /// Contexto.Instance.IDFilial formatted into the text by string.Format. The JOIN on FILIAL
        /// also drops rows whose IDFILIAL has no branch row.
        /// </summary>
        public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListParaGridFrequenciaDeAtividadesWebAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL =string.Format(@"SELECT FAT.IDFREQUENCIADEATIVIDADES,
                            FAT.LIMITEDEDIASPARAREPROGRAMACAO,
                            PAR.NOME AS PARCEIRODESCRICAO,
                            PAR.IDPARCEIRO
                            FROM FREQUENCIADEATIVIDADES FAT
                            JOIN PARCEIRO PAR ON  FAT.IDPARCEIRO = PAR.IDPARCEIRO
                            JOIN FILIAL F ON FAT.IDFILIAL = F.IDFILIAL
                                WHERE FAT.IDFILIAL ={0}",Contexto.Instance.IDFilial);

                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetListParaGridFrequenciaDeAtividadesAsync with the same SQL; it
        /// blocks on Open instead of awaiting OpenAsync.
        /// </summary>
        public List<ContainerBuscaFrequenciaDeAtividades> GetListParaGridFrequenciaDeAtividades()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT FAT.IDFREQUENCIADEATIVIDADES,
                            FAT.LIMITEDEDIASPARAREPROGRAMACAO,
                            PAR.DESCRICAO AS PARCEIRODESCRICAO,
                            PAR.IDPARCEIRO
                            FROM FREQUENCIADEATIVIDADES FAT
                            JOIN PARCEIRO PAR ON  FAT.IDPARCEIRO = PAR.IDPARCEIRO";

                return oSQL.Open<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Lists partner activities (ATIVIDADE, MODULO, DIASPARARECORRENCIA). WHERE 1 = 1 lets the
        /// optional filter be appended with a leading AND. With a null argument no clause is added,
        /// and the activities of every frequency come back. The LEFT JOIN to FREQUENCIADEATIVIDADES
        /// selects none of its columns, unlike the inner JOIN in GetListAtividadesDoParceiroAsync,
        /// which drops unmatched activities.
        /// </summary>
        public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListAtividadesDoParceiroPorIDFrequenciaAsync(long? IDfrequenciaDeAtividades)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string strSQL = $@"SELECT FATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO,
                            FATP.ATIVIDADE,
                            FATP.MODULO,
                            FATP.DIASPARARECORRENCIA 
                            FROM FREQUENCIADEATIVIDADESDOPARCEIRO FATP
                            LEFT JOIN FREQUENCIADEATIVIDADES FAT ON  FAT.IDFREQUENCIADEATIVIDADES = FATP.IDFREQUENCIADEATIVIDADES
                            WHERE 1 = 1 ";

                if (IDfrequenciaDeAtividades.HasValue)
                {
                    // The id is written into the SQL text itself, so 42 yields " AND
                    // FATP.IDFREQUENCIADEATIVIDADES = 42".
                    strSQL += $" AND FATP.IDFREQUENCIADEATIVIDADES = {IDfrequenciaDeAtividades}";
                    oSQL.ParamByName["IDFREQUENCIADEATIVIDADES"] = IDfrequenciaDeAtividades;
                }

                // SQL is assigned only after the optional clause has been appended, because the
                // text is built in a local string first.
                oSQL.SQL = strSQL;
                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Lists the billing places (LOCAL id and description) linked to a partner activity. Inner
        /// joins to FREQUENCIADEATIVIDADESDOPARCEIRO and LOCAL drop links that are missing either
        /// side. A null id returns the places of every partner activity, while 7 appends " AND
        /// FATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = 7". Each returned
        /// IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO is the key that the product method below
        /// takes.
        /// </summary>
        public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesDoParceiroAsync(long? IDFrequenciaDeAtividadesDoParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                string strSQL = $@"SELECT LFAT.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO,
                            LC.IDLOCAL,
                            LC.DESCRICAO AS DESCRICAO_LOCAL
                            FROM FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO LFAT
                            JOIN FREQUENCIADEATIVIDADESDOPARCEIRO FATP ON  FATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = LFAT.IDFREQUENCIADEATIVIDADESDOPARCEIRO
                            JOIN LOCAL LC ON  LC.IDLOCAL = LFAT.IDLOCAL
                            WHERE 1 = 1 ";

                if (IDFrequenciaDeAtividadesDoParceiro.HasValue)
                {
                    strSQL += $" AND FATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO = {IDFrequenciaDeAtividadesDoParceiro}";
                    oSQL.ParamByName["IDFREQUENCIADEATIVIDADESDOPARCEIRO"] = IDFrequenciaDeAtividadesDoParceiro;
                }

                oSQL.SQL = strSQL;
                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Runs synchronously. The argument must have a value, because .Value
        /// throws InvalidOperationException on null. Returns one billing place's products with
        /// quantity, recurrence days and sale unit symbol.
        /// </summary>
        public List<ContainerBuscaFrequenciaDeAtividades> GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesLocalFaturamentoProduto(long? IDFrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The text is joined from three pieces: an interpolated string with escaped \r\n
                // breaks, a verbatim string and a final interpolated WHERE. The leading spaces at
                // each seam (" FLOC", " WHERE") keep the tokens apart. The unit symbol follows the
                // product's IDUNIDADEDEMEDIDAVENDA, so products without a matching UNIDADEDEMEDIDA
                // row are dropped.
                string strSQL = $" SELECT FATP.IDFREQUENCIADEATIVIDADESPRODUTO,\r\n                            P.IDPRODUTO,\r\n                            P.DESCRICAO AS DESCRICAO_PRODUTO,\r\n                            FATP.QUANTIDADE AS QTDPRODUTO,\r\n                            FATP.DIASPARARECORRENCIAPRODUTO,\r\n                            UM.SIGLA AS UNIDADEMEDIDAVENDA\r\n                            FROM FREQUENCIADEATIVIDADESPRODUTO FATP\r\n                            JOIN FREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO " +
                                @" FLOC  ON  FLOC.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = FATP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO
                            JOIN PRODUTO P ON  P.IDPRODUTO = FATP.IDPRODUTO
                            JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA " +
                            $" WHERE  FATP.IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO = {IDFrequenciaDeAtividadesLocalFaturamentoProduto.Value}";
                oSQL.ParamByName["IDFREQUENCIADEATIVIDADESLOCALFATURAMENTOPRODUTO"] = IDFrequenciaDeAtividadesLocalFaturamentoProduto.Value;
                oSQL.SQL = strSQL;
                return oSQL.Open<ContainerBuscaFrequenciaDeAtividades>();
            }
        }

        /// <summary>
        /// Lists the activities of every partner with no filter. The inner JOIN keeps only
        /// activities whose IDFREQUENCIADEATIVIDADES exists in FREQUENCIADEATIVIDADES.
        /// </summary>
        public async Task<List<ContainerBuscaFrequenciaDeAtividades>> GetListAtividadesDoParceiroAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"SELECT FATP.IDFREQUENCIADEATIVIDADESDOPARCEIRO,
                            FATP.ATIVIDADE,
                            FATP.MODULO,
                            FATP.DIASPARARECORRENCIA 
                            FROM FREQUENCIADEATIVIDADESDOPARCEIRO FATP
                            JOIN FREQUENCIADEATIVIDADES FAT ON  FAT.IDFREQUENCIADEATIVIDADES = FATP.IDFREQUENCIADEATIVIDADES";

                return await oSQL.OpenAsync<ContainerBuscaFrequenciaDeAtividades>();
            }
        }
    }
}
