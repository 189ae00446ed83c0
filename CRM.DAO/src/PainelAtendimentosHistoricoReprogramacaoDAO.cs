/*
 * Keeps PAINELATENDIMENTOSHISTORICOREPROGRAMACAO rows. One method numbers and saves a row, one
 * fetches the most recent row for a PAINELATENDIMENTOS ID, and one lists that ID's rows with names
 * joined in from related tables. The read methods format the ID straight into the SQL text, and
 * every call runs on the constructor's TransactionDB.
 */
using System;
using System.Collections.Generic;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.DAO.dao;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;

namespace CRM.DAO.dao
{
    public class PainelAtendimentosHistoricoReprogramacaoDAO : AbstractDAO<PainelAtendimentosHistoricoReprogramacao>
    {
        public PainelAtendimentosHistoricoReprogramacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void SalvarReprogramacao(PainelAtendimentosHistoricoReprogramacao painelAtendimentosHistoricoReprogramacao)
        {
            // Only an ID of -1 is renumbered, inside the current transaction. Unlike
            // PainelAtendimentosFluxoDAO.Salvar, no registration timestamp is set here, and the
            // row goes to SaveChanges as it stands.
            if (painelAtendimentosHistoricoReprogramacao.IDPainelAtendimentosHistoricoReprogramacao == -1)
            {
                painelAtendimentosHistoricoReprogramacao.IDPainelAtendimentosHistoricoReprogramacao = Controller.InstanceNew
                                            .GetNextID("PAINELATENDIMENTOSHISTORICOREPROGRAMACAO", "",
                                                                                     TransactionDB: TransactionDB);
                
            }
            SaveChanges(painelAtendimentosHistoricoReprogramacao);

        }

        public PainelAtendimentosHistoricoReprogramacao GetUltimaReprogramacao(Int64 IDPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // DESC on DATAHORAEXECUCAO puts the newest execution first, and OpenFirstOrDefault
                // is asked for that single row. An ID with no history rows returns the default
                // instead.
                oSQL.SQL = String.Format(@"SELECT {0} FROM PAINELATENDIMENTOSHISTORICOREPROGRAMACAO WHERE IDPAINELATENDIMENTOS = {1} ORDER BY DATAHORAEXECUCAO DESC", 
                                            this.GetStringPersistableAttributes(),IDPainelAtendimentos);
                return oSQL.OpenFirstOrDefault<PainelAtendimentosHistoricoReprogramacao>();
            }
        }

        public List<PainelAtendimentosHistoricoReprogramacao> GetListPorPainelAtendimentos(Int64 IDPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Only display columns are selected, not the row's own IDs. The LEFT JOINs keep a
                // history row even when it has no matching USUARIO, TIPODEJUSTIFICATIVA or flow
                // row; in that case RESPONSAVEL, JUSTIFICATIVAREPROGRAMACAO, FLUXODEATIVIDADE or
                // FLUXODEATIVIDADEETAPA come back empty. No ORDER BY is given, so row order is
                // left to the database.
                oSQL.SQL = String.Format(@"SELECT PAHR.NOVAREPROGRAMACAO,
	                                 PAHR.REPROGRAMACAOANTERIOR,
	                                 PAHR.DATAHORAEXECUCAO,
	                                 PAHR.OBSERVACAO,
	                                 U.NOME AS RESPONSAVEL,
	                                 TJ.DESCRICAO AS JUSTIFICATIVAREPROGRAMACAO,
	                                 FA.DESCRICAO AS FLUXODEATIVIDADE,
	                                 FAE.DESCRICAO AS FLUXODEATIVIDADEETAPA
	                                FROM PAINELATENDIMENTOSHISTORICOREPROGRAMACAO PAHR 
	                                  LEFT JOIN USUARIO U ON PAHR.IDRESPONSAVEL = U.IDUSUARIO
	                                  LEFT JOIN TIPODEJUSTIFICATIVA TJ ON TJ.IDTIPODEJUSTIFICATIVA = PAHR.IDJUSTIFICATIVAREPROGRAMACAO
	                                  LEFT JOIN PAINELATENDIMENTOSFLUXO PAF ON PAHR.IDPAINELATENDIMENTOSFLUXO = PAF.IDPAINELATENDIMENTOSFLUXO
	                                  LEFT JOIN FLUXODEATIVIDADE FA ON FA.IDFLUXODEATIVIDADE = PAF.IDFLUXODEATIVIDADE
	                                  LEFT JOIN FLUXODEATIVIDADEETAPA FAE ON FAE.IDFLUXODEATIVIDADEETAPA = PAF.IDFLUXODEATIVIDADEETAPA
	                                WHERE IDPAINELATENDIMENTOS = {0}", IDPainelAtendimentos);
                return oSQL.Open<PainelAtendimentosHistoricoReprogramacao>();
            }
        }



    }
}
