/*
 * Reads PULVERIZACAONOVA rows with their ATENDIMENTO, user, partner, property, crop, stage, plot
 * and the product behind the variety, and maps each onto ContainerPulverizacaoNovaDados. One
 * method takes ids as strings and filters them into an IN list; the other writes one long id into
 * the same kind of clause. Both open a query on the current transaction, set the SQL, run it
 * synchronously and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ContainerPulverizacaoNovaDadosDAO : AbstractDAO<ContainerPulverizacaoNovaDados>
    {
        public ContainerPulverizacaoNovaDadosDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Entries that do not parse as long are left out of the IN list, so only numeric text, or
        /// NULL when none remain, is written into the SQL. A null array throws from Where. Rows come back oldest visit first,
        /// ordered by A.DATACADASTRO.
        /// </summary>
        public List<ContainerPulverizacaoNovaDados> GetListDadosRelatorioPulverizacaoInformacoes(string[] IDsPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The inner joins drop any row whose attendance, user, property, crop, stage or
                // partner is missing. The left joins keep rows without an attendance type, variety
                // or plot and leave those columns null. VARIEDADE is the description of the
                // PRODUTO linked through VARIEDADE. For ids {"12", "x", "12"} the clause becomes
                // IN (12,12), so the duplicate adds nothing; for {"x"} it becomes IN (NULL), which
                // matches no row.
                oSQL.SQL = $@" SELECT
											PVC.IDPULVERIZACAONOVA,
											A.IDATENDIMENTO,
											A.IDUSUARIO,
											U.NOME AS PROFISSIONAL,
											A.IDPARCEIRO,
											PAR.NOME AS PARCEIRODESCRICAO,
											A.IDTIPODEATENDIMENTO,
											T2.DESCRICAO AS DESCRICAOTIPOATENDIMENTO,
											A.DATACADASTRO AS DATAINICIOATENDIMENTO,
											A.CONTATO,
											PVC.IDPROPRIEDADE,
											PR.DESCRICAO AS DESCRICAOPROPRIEDADE ,
											PVC.IDCULTURA,
											C.DESCRICAO AS DESCRICAOCULTURA,
											PVC.NUMERODEPLANTAS,
											PVC.VOLUME,
											PVC.UMIDADERELATIVAAR,
											PVC.BICOUTILIZADO,
											PVC.AREA AS TAMANHOAREA,
											PVC.IDTALHAOFISICO,
											T.NOME || ' - ' || TRIM(REPLACE(REPLACE(REPLACE(TO_CHAR(T.AREA, 'L9G999G999G999D99'), '.', '_'), ',', '.'), '_', ','))AS TALHAOFISICO,
											PVC.IDVARIEDADE,
											E.DESCRICAO AS DESCRICAOESTAGIO,
											P.DESCRICAO AS VARIEDADE,
											PVC.PORTEPLANTA,
											PVC.VELOCIDADEVENTO,
											PVC.DATAINICIO AS DATAINICIOPULVERIZACAO,
											PVC.DATAFIM AS DATAFIMPULVERIZACAO,
											C.IDUNIDADEMEDIDAESPACAMENTO,
											C.IDUNIDADEMEDIDASEMEADURAAREA
										FROM
											PULVERIZACAONOVA PVC
										INNER JOIN ATENDIMENTO A ON
											A.IDATENDIMENTO = PVC.IDATENDIMENTO
										LEFT JOIN TIPODEATENDIMENTO T2 ON
											T2.IDTIPODEATENDIMENTO = A.IDTIPODEATENDIMENTO
										INNER JOIN USUARIO U ON
											U.IDUSUARIO = A.IDUSUARIO
										INNER JOIN PROPRIEDADE PR ON
											PR.IDPROPRIEDADE = PVC.IDPROPRIEDADE
										INNER JOIN CULTURA C ON
											C.IDCULTURA = PVC.IDCULTURA
										INNER JOIN ESTAGIO E ON
											E.IDESTAGIO = PVC.IDESTAGIO
										INNER JOIN PARCEIRO PAR ON
											PAR.IDPARCEIRO = A.IDPARCEIRO										
										LEFT JOIN VARIEDADE V ON
											V.IDVARIEDADE = PVC.IDVARIEDADE 
										LEFT JOIN PRODUTO P ON
											P.IDPRODUTO = V.IDPRODUTO
										LEFT JOIN TALHAOFISICO T ON
											T.IDTALHAOFISICO = PVC.IDTALHAOFISICO
										WHERE (PVC.IDPULVERIZACAONOVA IN ({String.Join(",", IDsPulverizacaoNova.Where(id => long.TryParse(id, out _)).DefaultIfEmpty("NULL"))}))
										ORDER BY A.DATACADASTRO";

                return oSQL.Open<ContainerPulverizacaoNovaDados>();
            }
        }

        /// <summary>
        /// string.Join with a single long writes just that number, so the clause is IN (id), and
        /// the list can hold several rows only if several match that id.
        /// </summary>
        public List<ContainerPulverizacaoNovaDados> GetRelatorioPulverizacao(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The joins and filter are the same as in the multi-id query. Here the partner
                // name is aliased DESCRICAOPARCEIRO, the plot text is TALHAOFISICOENTIDADE, and
                // the two unit ids from CULTURA are not selected, so different container
                // properties are filled. The area goes through TO_CHAR and then has its separators
                // swapped via '_': 1,234.50 becomes 1,234_50, then 1.234_50, then 1.234,50, and
                // TRIM strips the padding.
                oSQL.SQL = $@"  SELECT
											PVC.IDPULVERIZACAONOVA,
											A.IDATENDIMENTO,
											A.IDUSUARIO,
											U.NOME AS PROFISSIONAL,
											A.IDPARCEIRO,
											PAR.NOME AS DESCRICAOPARCEIRO,
											A.IDTIPODEATENDIMENTO,
											T2.DESCRICAO AS DESCRICAOTIPOATENDIMENTO,
											A.DATACADASTRO AS DATAINICIOATENDIMENTO,
											A.CONTATO,
											PVC.IDPROPRIEDADE,
											PR.DESCRICAO AS DESCRICAOPROPRIEDADE ,
											PVC.IDCULTURA,
											C.DESCRICAO AS DESCRICAOCULTURA,
											PVC.NUMERODEPLANTAS,
											PVC.VOLUME,
											PVC.UMIDADERELATIVAAR,
											PVC.BICOUTILIZADO,
											PVC.AREA AS TAMANHOAREA,
											PVC.IDTALHAOFISICO,
											T.NOME || ' - ' || TRIM(REPLACE(REPLACE(REPLACE(TO_CHAR(T.AREA, 'L9G999G999G999D99'), '.', '_'), ',', '.'), '_', ','))AS TALHAOFISICOENTIDADE,
											PVC.IDVARIEDADE,
											E.DESCRICAO AS DESCRICAOESTAGIO,
											P.DESCRICAO AS VARIEDADE,
											PVC.PORTEPLANTA,
											PVC.VELOCIDADEVENTO,
											PVC.DATAINICIO AS DATAINICIOPULVERIZACAO,
											PVC.DATAFIM AS DATAFIMPULVERIZACAO
										FROM
											PULVERIZACAONOVA PVC
										INNER JOIN ATENDIMENTO A ON
											A.IDATENDIMENTO = PVC.IDATENDIMENTO
										LEFT JOIN TIPODEATENDIMENTO T2 ON
											T2.IDTIPODEATENDIMENTO = A.IDTIPODEATENDIMENTO
										INNER JOIN USUARIO U ON
											U.IDUSUARIO = A.IDUSUARIO
										INNER JOIN PROPRIEDADE PR ON
											PR.IDPROPRIEDADE = PVC.IDPROPRIEDADE
										INNER JOIN CULTURA C ON
											C.IDCULTURA = PVC.IDCULTURA
										INNER JOIN ESTAGIO E ON
											E.IDESTAGIO = PVC.IDESTAGIO
										INNER JOIN PARCEIRO PAR ON
											PAR.IDPARCEIRO = A.IDPARCEIRO										
										LEFT JOIN VARIEDADE V ON
											V.IDVARIEDADE = PVC.IDVARIEDADE 
										LEFT JOIN PRODUTO P ON
											P.IDPRODUTO = V.IDPRODUTO
										LEFT JOIN TALHAOFISICO T ON
											T.IDTALHAOFISICO = PVC.IDTALHAOFISICO
										WHERE (PVC.IDPULVERIZACAONOVA IN ({string.Join(",", IDPulverizacaoNova)}))
										ORDER BY A.DATACADASTRO";

                return oSQL.Open<ContainerPulverizacaoNovaDados>();
            }
        }
    }
}
