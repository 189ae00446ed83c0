/*
 * Handles data access for Processo records: loading by id, listing, saving, deleting, and finding
 * the process that governs a given pricing or segmentation rule. Every read selects the columns
 * reported by base.GetStringPersistableAttributes, binds arguments through ParamByName, and maps
 * the rows into Processo. The rule lookups join PROCESSO to ETAPAPROCESSO by IDPROCESSO and then
 * to a band table by IDETAPAPROCESSO. They filter on a process flag and on the band's key, and
 * most of them also keep only rows whose validity range contains today. Writes go through the base
 * class's SaveChanges and Remove.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class ProcessoDAO : AbstractDAO<Processo>
    {
        #region [ ProcessoDAO ]

        public ProcessoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        public Processo Get(long IDProcesso)
        {
            using(var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the base class, so it follows Processo's persistable
                // attributes rather than a fixed SELECT list.
                Query.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO
                               WHERE IDPROCESSO = @IDPROCESSO";

                Query.ParamByName["IDPROCESSO"] = IDProcesso;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }
        /// <summary>
        /// Returns processes flagged either for class-of-product segmentation approval or for
        /// subgroup margin bands; a row with either flag at 1 is included, and there is no
        /// ordering.
        /// </summary>
        public List<Processo> GetList()
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO
                            WHERE 
                                PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO = 1 OR PROCESSOFAIXAMARGEMSUBGRUPO = 1";

                return Query.Open<Processo>();
            }
        }

        /// <summary>
        /// An IDProcesso of -1 marks a process that has not yet been stored. Such a process
        /// receives a fresh id from Controller.GetNextID keyed by "PROCESSO" before SaveChanges
        /// runs, while any other id is saved as it is.
        /// </summary>
        public void Salvar(Processo Processo)
        {
            if (Processo.IDProcesso == -1)
            {
                Processo.IDProcesso = Controller.GetNextID("PROCESSO");
            }
            SaveChanges(Processo);
        }

        public void Excluir(long IDProcesso)
        {
            Remove(IDProcesso);
        }

        /// <summary>
        /// DISTINCT collapses the repeats that occur when one process has several stages or bands
        /// for the same product class. If different processes match, there is no ORDER BY, so the
        /// database decides which row comes first.
        /// </summary>
        public Processo GetProcessoMargemSubGrupoProdutoPorClasseDeProduto(long IDClasseDeProduto)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT DISTINCT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO 
                               INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                               INNER JOIN FAIXAMARGEMSUBGRUPOPRODUTO USING (IDETAPAPROCESSO)
                               WHERE PROCESSOFAIXAMARGEMSUBGRUPO = 1
                                 AND IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                 AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND DATAFIMVIGENCIA";

                Query.ParamByName["IDCLASSEDEPRODUTO"] = IDClasseDeProduto;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }

        /// <summary>
        /// COALESCE makes a NULL approval flag count as 0, so those processes are excluded. Here
        /// the range columns are INICIOVIGENCIA and FIMVIGENCIA, not the DATAINICIO/DATAFIM pair
        /// used by the margin lookups.
        /// </summary>
        public Processo GetProcessoSegmentacaoPorPotencial(long IDPotencialFaturamentoAnual)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT DISTINCT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO 
                               INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                               INNER JOIN FAIXADESCONTOSEGMENTACAO USING (IDETAPAPROCESSO)
                               WHERE COALESCE(PROCESSOAPROVACAOSEGMENTACAOFAIXADESCONTO, 0) = 1
                                 AND IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                 AND CURRENT_DATE BETWEEN INICIOVIGENCIA AND FIMVIGENCIA";

                Query.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }

        /// <summary>
        /// A band must match both ids: for example, potential 3 with class 7 does not match a band
        /// for potential 3 with class 8. Both keys are qualified with FAIXADESCONTOSEGMENTACAO.
        /// </summary>
        public Processo GetProcessoDescontoSegmentacaoClasseProduto(long IDPotencialFaturamentoAnual, long IDCLasseDeProduto)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT DISTINCT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO 
                               INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                               INNER JOIN FAIXADESCONTOSEGMENTACAO USING (IDETAPAPROCESSO)
                               WHERE COALESCE(PROCESSOAPROVACAOSEGMENTACAOCLASSEDEPRODUTO, 0) = 1
                                 AND FAIXADESCONTOSEGMENTACAO.IDPOTENCIALFATURAMENTOANUAL = @IDPOTENCIALFATURAMENTOANUAL
                                 AND FAIXADESCONTOSEGMENTACAO.IDCLASSEDEPRODUTO = @IDCLASSEDEPRODUTO
                                 AND CURRENT_DATE BETWEEN INICIOVIGENCIA AND FIMVIGENCIA";

                Query.ParamByName["IDPOTENCIALFATURAMENTOANUAL"] = IDPotencialFaturamentoAnual;
                Query.ParamByName["IDCLASSEDEPRODUTO"] = IDCLasseDeProduto;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }

        public Processo GetProcessoMargemTabelaDePrecoPorTabelaDePreco(long IDTabelaDePreco)
        {
            using (var Query = Util.SQLQueryNewInstance(TransactionDB))
            {
                Query.SQL = @"SELECT DISTINCT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO 
                               INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                               INNER JOIN FAIXAMARGEMTABELADEPRECO USING (IDETAPAPROCESSO)
                               WHERE PROCESSOFAIXAMARGEMTABELADEPRECO = 1
                                 AND IDTABELADEPRECO = @IDTABELADEPRECO
                                 AND CURRENT_DATE BETWEEN DATAINICIOVIGENCIA AND DATAFIMVIGENCIA";
                
                Query.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }
        /// <summary>
        /// Unlike the band lookups, this one has no validity-date filter. It matches the stage
        /// whose IDTIPONEGOCIACAOAPROVACAODIRETA equals the given type and requires both the
        /// process and that stage to have ATIVO = 1.
        /// </summary>
        public Processo GetProcessoTipoNegocicaco(long IDTipoNegociacao)
        {
            using(var Query = Util.SQLQueryNewInstance(TransactionDB)) 
            {
                Query.SQL = @"SELECT DISTINCT " + base.GetStringPersistableAttributes() + @"
                                FROM PROCESSO 
                               INNER JOIN ETAPAPROCESSO USING (IDPROCESSO)
                               WHERE PROCESSOTIPONEGOCIACAO = 1
                                 AND ETAPAPROCESSO.IDTIPONEGOCIACAOAPROVACAODIRETA = @IDTIPONEGOCIACAO
                                 AND PROCESSO.ATIVO = 1 AND ETAPAPROCESSO.ATIVO = 1";

                Query.ParamByName["IDTIPONEGOCIACAO"] = IDTipoNegociacao;

                return Query.OpenFirstOrDefault<Processo>();
            }
        }

        #endregion

    }
 }
