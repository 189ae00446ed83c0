/*
 * Stores and reads a partner's revenue entries, each with activity, property, production area and
 * productivity figures. The two reads use the same column list. LEFT JOINs keep a revenue row even
 * when its activity, property or either unit of measure is missing, leaving those fields null.
 * Salvar chooses insert or update from idReceita. A new row gets its key from DralaTra first. Each
 * save stamps the current time from Contexto. One shared instance is created lazily through
 * Instance.
 */
#region Using

using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.receita;
using com.pelnedex.crm.domain.receita;
using com.pelnedex.crm.utils.enuns;
using System.Linq;
using CRM_Mobile.Domain;

#endregion

namespace com.pelnedex.crm.arquitetura.repository.receita
{
    /// <summary>
    /// Classe responsavel pela comunicação com a entidade Receita.
    /// </summary>
    public class ReceitaRepository : Repository<Receita>, IReceitaRepository
    {
        #region "Instância"

        /// <summary>
        /// Variável que mantem a unica instancia no repositorio.
        /// </summary>
        private static ReceitaRepository _Instance;

        /// <summary>
        /// Propriedade que instancia o repositório se necessário, e a retorna.
        /// </summary>
        public static ReceitaRepository Instance
        {
            get
            {
                // Created on the first read of Instance; later reads reuse it.
                if (_Instance == null)
                {
                    _Instance = new ReceitaRepository();
                }
                return _Instance;
            }
        }

        #endregion "Instância"

        #region Metodos

        /// <summary>
        /// Método responsável por obter uma receita associada a uma propriedade.
        /// </summary>
        public List<Receita> findReceitasAssociadas(long idParceiro)
        {
            // Returns every revenue row of the given partner as a list. The empty third argument
            // adds no ORDER BY, so rows come back in whatever order the database yields. Column
            // aliases such as AREA_AREADEPRODUCAO and ValorVendaUnitario_Produtividade must keep
            // matching the Receita properties that Select fills.
            return Select<Receita>(@"SELECT
	                             R.IDRECEITA IDRECEITA, 
                                 R.DESCRICAO DESCRICAO, 
                                 R.VALOR VALOR, 
                                 R.CUSTO CUSTO,  
                                 R.ANOINICIOVIGENCIA ANOINICIOVIGENCIA, 
                                 R.ANOFIMVIGENCIA ANOFIMVIGENCIA,  
                                 AE.DESCRICAO AS ATIVIDADEECONOMICA,  
                                 AE.IDATIVIDADEECONOMICA IDATIVIDADEECONOMICA,
                                 PR.DESCRICAO AS PROPRIEDADE,
                                 PR.IDPROPRIEDADE AS IDPROPRIEDADE,
                                 R.AREAAREADEPRODUCAO AS AREA_AREADEPRODUCAO,
                                 UMA.SIGLA AS UNIDADEDEMEDIDA_AREADEPRODUCAO,
                                 UMA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA_AREADEPRODUCAO,
                                 R.QUANTIDADEPRODUTIVIDADE AS QUANTIDADE_PRODUTIVIDADE,
                                 UMP.SIGLA AS UNIDADEDEMEDIDA_PRODUTIVIDADE,
                                 UMP.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA_PRODUTIVIDADE,
                                 R.CUSTOUNITARIOPRODUTIVIDADE AS CUSTOUNITARIO_PRODUTIVIDADE,
                                 R.VALORVENDAUNITARIOPRODUTIVIDADE AS ValorVendaUnitario_Produtividade
                             FROM 
	                             RECEITA R
	                             LEFT JOIN ATIVIDADEECONOMICA AE ON (R.IDATIVIDADEECONOMICA = AE.IDATIVIDADEECONOMICA)
                                 LEFT JOIN PROPRIEDADE PR ON (R.IDPROPRIEDADE = PR.IDPROPRIEDADE)
                                 LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREADEPRODUCAO = UMA.IDUNIDADEDEMEDIDA)
                                 LEFT JOIN UNIDADEDEMEDIDA UMP ON (R.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UMP.IDUNIDADEDEMEDIDA)
                             WHERE 
	                             IDPARCEIRO = ?", new object[] { idParceiro }, string.Empty);
        }

        /// <summary>
        /// Same columns and joins as findReceitasAssociadas, but filtered by R.IDRECEITA.
        /// FirstOrDefault returns null when no row matches.
        /// </summary>
        public Receita findReceitaAssociada(long idReceita)
        {
            return (from r in Select<Receita>
                        (@"SELECT
	                             R.IDRECEITA IDRECEITA, 
                                 R.DESCRICAO DESCRICAO, 
                                 R.VALOR VALOR, 
                                 R.CUSTO CUSTO,  
                                 R.ANOINICIOVIGENCIA ANOINICIOVIGENCIA, 
                                 R.ANOFIMVIGENCIA ANOFIMVIGENCIA,  
                                 AE.DESCRICAO AS ATIVIDADEECONOMICA,  
                                 AE.IDATIVIDADEECONOMICA IDATIVIDADEECONOMICA,
                                 PR.DESCRICAO AS PROPRIEDADE,
                                 PR.IDPROPRIEDADE AS IDPROPRIEDADE,
                                 R.AREAAREADEPRODUCAO AS AREA_AREADEPRODUCAO,
                                 UMA.SIGLA AS UNIDADEDEMEDIDA_AREADEPRODUCAO,
                                 UMA.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA_AREADEPRODUCAO,
                                 R.QUANTIDADEPRODUTIVIDADE AS QUANTIDADE_PRODUTIVIDADE,
                                 UMP.SIGLA AS UNIDADEDEMEDIDA_PRODUTIVIDADE,
                                 UMP.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDA_PRODUTIVIDADE,
                                 R.CUSTOUNITARIOPRODUTIVIDADE AS CUSTOUNITARIO_PRODUTIVIDADE,
                                 R.VALORVENDAUNITARIOPRODUTIVIDADE AS ValorVendaUnitario_Produtividade
                             FROM 
	                             RECEITA R
	                             LEFT JOIN ATIVIDADEECONOMICA AE ON (R.IDATIVIDADEECONOMICA = AE.IDATIVIDADEECONOMICA)
                                 LEFT JOIN PROPRIEDADE PR ON (R.IDPROPRIEDADE = PR.IDPROPRIEDADE)
                                 LEFT JOIN UNIDADEDEMEDIDA UMA ON (R.IDUNIDADEDEMEDIDAAREADEPRODUCAO = UMA.IDUNIDADEDEMEDIDA)
                                 LEFT JOIN UNIDADEDEMEDIDA UMP ON (R.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UMP.IDUNIDADEDEMEDIDA)
                             WHERE 
	                             R.IDRECEITA = ?", new object[] { idReceita }, string.Empty)
                    select r).FirstOrDefault();
        }

        /// <summary>
        /// Returns true when the INSERT or UPDATE reports more than zero affected rows.
        /// </summary>
        public bool Salvar(Receita receita)
        {
            object[] parameters = null;

            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERAR;
            // Here 0, not -1, marks an unsaved revenue. The new ID is written into the passed
            // object, so the caller holds the stored key afterwards.
            if (receita.idReceita == 0)
            {
                receita.idReceita = DralaTra.getInstance().getNextID("RECEITA");
                tipoOperacao = DCTipoOperacao.INSERIR;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERIR:

                    // Seventeen values for seventeen placeholders, in column order. DataHoraAtual
                    // is read twice, filling both DATACADASTRO and DATAALTERACAO, so a new row
                    // starts with both set to the time of saving.
                    parameters = new object[] {receita.idReceita,
                                               receita.idParceiro,
                                               receita.descricao,
                                               receita.valor,
                                               receita.custo,
                                               receita.anoInicioVigencia,
                                               receita.anoFimVigencia,
                                               receita.idAtividadeEconomica,
                                               Contexto.Instance.DataHoraAtual, Contexto.Instance.DataHoraAtual, receita.IDPropriedade,
                                               receita.Area_AreaDeProducao, receita.IDUnidadeDeMedida_AreaDeProducao, receita.Quantidade_Produtividade,
                                               receita.IDUnidadeDeMedida_Produtividade, receita.CustoUnitario_Produtividade, receita.ValorVendaUnitario_Produtividade };

                    return Insert(@"INSERT INTO RECEITA(
                                                     IDRECEITA,
                                                     IDPARCEIRO,
	                                                 DESCRICAO,
	                                                 VALOR,  
	                                                 CUSTO, 
	                                                 ANOINICIOVIGENCIA, 
	                                                 ANOFIMVIGENCIA,  
	                                                 IDATIVIDADEECONOMICA,
                                                     DATACADASTRO,  
                                                     DATAALTERACAO,
                                                     IDPROPRIEDADE,
                                                     AREAAREADEPRODUCAO,
                                                     IDUNIDADEDEMEDIDAAREADEPRODUCAO,
                                                     QUANTIDADEPRODUTIVIDADE,
                                                     IDUNIDADEDEMEDIDAPRODUTIVIDADE,
                                                     CUSTOUNITARIOPRODUTIVIDADE,
                                                     VALORVENDAUNITARIOPRODUTIVIDADE)
                                             VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)", parameters, true) > 0;

                case DCTipoOperacao.ALTERAR:

                    // Fifteen SET values followed by idReceita for the WHERE, sixteen in all.
                    // IDPARCEIRO and DATACADASTRO are not in the SET list, so an update keeps the
                    // original partner and creation time. DATAATUALIZACAO and DATAALTERACAO both
                    // take the current time.
                    parameters = new object[] {receita.descricao,
                                               receita.valor,
                                               receita.custo,
                                               receita.anoInicioVigencia,
                                               receita.anoFimVigencia,
                                               receita.idAtividadeEconomica,
                                               Contexto.Instance.DataHoraAtual, Contexto.Instance.DataHoraAtual, receita.IDPropriedade,
                                               receita.Area_AreaDeProducao, receita.IDUnidadeDeMedida_AreaDeProducao, receita.Quantidade_Produtividade,
                                               receita.IDUnidadeDeMedida_Produtividade, receita.CustoUnitario_Produtividade, receita.ValorVendaUnitario_Produtividade, receita.idReceita };

                    // Adding a column means inserting its value at the matching position in the
                    // array above, before idReceita, which must stay last.
                    return Execute(@"UPDATE RECEITA
	                                    SET DESCRICAO = ?,
	                                        VALOR = ?,  
	                                        CUSTO = ?, 
	                                        ANOINICIOVIGENCIA = ?, 
	                                        ANOFIMVIGENCIA = ?,  
	                                        IDATIVIDADEECONOMICA = ?,
                                            DATAATUALIZACAO = ?,  
                                            DATAALTERACAO = ?,
                                            IDPROPRIEDADE = ?,
                                            AREAAREADEPRODUCAO = ?,
                                            IDUNIDADEDEMEDIDAAREADEPRODUCAO = ?,
                                            QUANTIDADEPRODUTIVIDADE = ?,
                                            IDUNIDADEDEMEDIDAPRODUTIVIDADE = ?,
                                            CUSTOUNITARIOPRODUTIVIDADE = ?,
                                            VALORVENDAUNITARIOPRODUTIVIDADE = ?
                                      WHERE IDRECEITA = ?", parameters, true) > 0;
            }

            // Reached only if tipoOperacao is neither INSERIR nor ALTERAR, which the code above
            // never sets.
            return false;
        }

        /// <summary>
        /// Método responsável por excluir uma receita associada a um parceiro.
        /// </summary>
        public bool Excluir(long ID)
        {
            // Deletes only the RECEITA row, then returns true without checking what Delete
            // reported.
            Delete("RECEITA", "IDRECEITA", ID, true);
            return true;
        }

        #endregion
    }
}
