/*
 * Stores and reads applied-input records (INSUMOAPLICADO) through one lazily created instance
 * built on the Repository base. New rows take their key from DralaTra and are refused when it
 * yields 0. Updates rewrite the editable columns by key. Deletes run in their own transaction and
 * report failure as false instead of throwing. The producer list builds part of its SQL text from
 * templates attached to DCEnums.Procedures members plus the current user id from MobileContext,
 * while the other reads bind only plain parameters. Every statement uses positional ?
 * placeholders, so each parameter array must keep its statement's exact order.
 */
using System;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.insumoaplicado;
using com.pelnedex.crm.domain.insumoaplicado;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.insumoaplicado
{
    public class InsumoAplicadoRepository : Repository, IInsumoAplicadoRepository
    {
        /// <summary>
        /// Single shared instance, created on the first read of Instance and returned on every
        /// later read.
        /// </summary>
        private static InsumoAplicadoRepository _Instance;

        public static InsumoAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new InsumoAplicadoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Takes its key from DralaTra rather than from the database. Returns the new id and
        /// never returns null: when no id is available it throws before anything is written.
        /// </summary>
        public long? insertInsumoAplicado(InsumoAplicado insumoAplicado)
        {
            // The value returned by DralaTra.getNextID for the INSUMOAPLICADO name becomes both
            // the stored IDINSUMOAPLICADO and the method's result.
            long id = DralaTra.getInstance().getNextID("INSUMOAPLICADO");

            // Only 0 is rejected here, and any other value goes straight into the insert; the
            // message asks the user to run a synchronization.
            if (id == 0)
            {
                throw new Exception("Impossível inserir registro. Realize uma sincronização.");
            }

            // Values match the INSERT column list one to one, 17 values for 17 placeholders
            // starting with the new id, so a new column needs its value at the same position here.
            object[] parameter = new object[] { 
                                                id,
                                                insumoAplicado.observacao,
                                                insumoAplicado.quantidade,
                                                insumoAplicado.area,
                                                insumoAplicado.idunidadedemedidaarea,
                                                insumoAplicado.idunidadedemedida,
                                                insumoAplicado.idrecomendacao,
                                                insumoAplicado.idinsumoplanejado,
                                                insumoAplicado.idtalhao,
                                                insumoAplicado.idatendimento,
                                                insumoAplicado.idsafra,
                                                insumoAplicado.idproduto,
                                                insumoAplicado.dataaplicacao,
                                                insumoAplicado.numerodeunidadesdoproduto,
                                                insumoAplicado.valor,
                                                insumoAplicado.idvinculoimobiliario,
                                                insumoAplicado.QuantidadeTotal
                                               };

            // IDATENDIMENTO is written only here, because updateInsumoAplicado leaves it out of
            // its SET list, so a record stays tied to the attendance it was created under.
            Insert(@"INSERT INTO INSUMOAPLICADO (IDINSUMOAPLICADO, 
                                                 OBSERVACAO, 
                                                 QUANTIDADE, 
                                                 AREA, 
                                                 IDUNIDADEDEMEDIDAAREA, 
                                                 IDUNIDADEDEMEDIDA, 
                                                 IDRECOMENDACAO, 
                                                 IDINSUMOPLANEJADO, 
                                                 IDTALHAO, 
                                                 IDATENDIMENTO, 
                                                 IDSAFRA, 
                                                 IDPRODUTO, 
                                                 DATAAPLICACAO, 
                                                 NUMERODEUNIDADESDOPRODUTO, 
                                                 VALOR,
                                                 IDVINCULOIMOBILIARIO,
                                                 QUANTIDADETOTAL) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                                                 parameter, 
                                                 true,
                                                 true);

            return id;
        }

        /// <summary>
        /// Rewrites the 15 editable columns of the row whose IDINSUMOAPLICADO equals
        /// insumoAplicado.idinsumoaplicado and returns true only when Execute's result is above 0.
        /// For example, a key that is not in the table gives false rather than an error.
        /// </summary>
        public bool updateInsumoAplicado(InsumoAplicado insumoAplicado)
        {
            // The first 15 values follow the SET order and the key comes last because it fills the
            // WHERE placeholder; reordering one list without the other writes values into the
            // wrong columns.
            object[] parameter = new object[] { insumoAplicado.idsafra,
                                                insumoAplicado.idvinculoimobiliario,
                                                insumoAplicado.idtalhao,
                                                insumoAplicado.idproduto,
                                                insumoAplicado.observacao,
                                                insumoAplicado.quantidade,
                                                insumoAplicado.area,
                                                insumoAplicado.dataaplicacao,
                                                insumoAplicado.numerodeunidadesdoproduto,
                                                insumoAplicado.valor,
                                                insumoAplicado.idunidadedemedidaarea,
                                                insumoAplicado.idunidadedemedida,
                                                insumoAplicado.idrecomendacao,
                                                insumoAplicado.idinsumoplanejado,
                                                insumoAplicado.QuantidadeTotal,
                                                insumoAplicado.idinsumoaplicado
                                               };

            return Execute(@"
                            UPDATE INSUMOAPLICADO 
                                SET IDSAFRA = ?, 
                                    IDVINCULOIMOBILIARIO = ?, 
                                    IDTALHAO = ?, 
                                    IDPRODUTO = ?, 
                                    OBSERVACAO = ?, 
                                    QUANTIDADE = ?, 
                                    AREA = ?,  
                                    DATAAPLICACAO = ?,  
                                    NUMERODEUNIDADESDOPRODUTO = ?,  
                                    VALOR = ?,  
                                    IDUNIDADEDEMEDIDAAREA = ?,
                                    IDUNIDADEDEMEDIDA = ?,
                                    IDRECOMENDACAO = ?,  
                                    IDINSUMOPLANEJADO = ?,
                                    QUANTIDADETOTAL = ?
                              WHERE IDINSUMOAPLICADO = ? ", parameter,true) > 0;
                
        }

        /// <summary>
        /// Deletes one row by key inside its own transaction. Any exception from BeginTransaction,
        /// Delete or Commit is caught, Rollback is called and false is returned, so callers get no
        /// error detail and must check the result.
        /// </summary>
        public bool deleteInsumoAplicado(long idInsumoAplicado)
        {
            try
            {
                BeginTransaction();
                Delete("INSUMOAPLICADO", "IDINSUMOAPLICADO", idInsumoAplicado, true);
                // True is reached only after both Delete and Commit complete without throwing.
                Commit(true);
                return true;
            }
            catch
            {
                // Rollback runs for every caught exception; if Rollback itself throws, that
                // exception leaves the method.
                Rollback();
                return false;
            }
        }

        /// <summary>
        /// Read once per instance at construction, from the value stored under "Descricao" on
        /// DCEnums.Procedures.SP_LOCALPORUSUARIO.
        /// </summary>
        private string SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();

        /// <summary>
        /// Lists the applied inputs of the given partner's attendances, limited to partners
        /// accepted by the per-user procedure body for the logged-in user and to seasons that are
        /// active or have no ATIVO value. Only idParceiro is bound as a parameter, while the user
        /// filter is spliced into the SQL text.
        /// </summary>
        public List<InsumoAplicado> findInsumosAplicadosAtendimentoProdutor(long idAtendimento, long idParceiro)
        {
            
            // The three templates are read on each call from attributes of DCEnums.Procedures
            // members: the local-per-user text, a filter ("FILTRO") and a body ("CORPO_SP").
            string FILTRO_SP_LOCALPORUSUARIO = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
            string FILTRO_LOCALPROPRIEDADEPORUSUARIO = KeyValueAttribute.GetFirst("FILTRO", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();
            string CORPO_LOCALPROPRIEDADEPORUSUARIO = KeyValueAttribute.GetFirst("CORPO_SP", DCEnums.Procedures.SP_PARCEIROPORUSUARIO).GetValue<string>();

            // Expansion runs inside out, putting the local-per-user text into the filter and then
            // the filter into the body. The other order would leave any @SP_LOCALPORUSUARIO token
            // from the filter unreplaced in the final SQL.
            FILTRO_LOCALPROPRIEDADEPORUSUARIO = FILTRO_LOCALPROPRIEDADEPORUSUARIO.Replace("@SP_LOCALPORUSUARIO", FILTRO_SP_LOCALPORUSUARIO);
            CORPO_LOCALPROPRIEDADEPORUSUARIO =CORPO_LOCALPROPRIEDADEPORUSUARIO.Replace("@FILTRO", FILTRO_LOCALPROPRIEDADEPORUSUARIO);
            // The user id replacement runs last, so it also reaches any @IDUSUARIO brought in by
            // the filter or local-per-user text. The id goes in as digits: if getIdUsuario returns
            // 42, every @IDUSUARIO becomes 42.
            CORPO_LOCALPROPRIEDADEPORUSUARIO = CORPO_LOCALPROPRIEDADEPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // The array holds one value, for the ATENDIMENTO.IDPARCEIRO = ? placeholder.
            object[] parameter = new object[] { idParceiro };

            // INNER joins drop records whose attendance, user, product, product unit or season is
            // missing. LEFT joins keep records with no land link, plot or recommendation, leaving
            // those columns null. PROPRIEDADE_DESCRICAO joins property and location as "A - B" and
            // is null when either side is null. COALESCE(SAFRA.ATIVO, 1) = 1 lets seasons with no
            // ATIVO value through. The IN test against the expanded body makes a partner outside
            // the user's set return an empty list.
            string consulta = @"SELECT IDINSUMOAPLICADO, 
	                                            IA.OBSERVACAO, 
	                                            USUARIO.NOME AS USUARIOATENDIMENTO, 
	                                            USUARIO.IDUSUARIO AS IDUSUARIOATENDIMENTO, 
	                                            IA.QUANTIDADE, 
	                                            IA.AREA, 
	                                            IA.IDPRODUTO, 
	                                            IA.IDUNIDADEDEMEDIDA, 
                                                VI.IDPROPRIEDADE,
	                                            PRODUTO.DESCRICAO AS PRODUTO_DESCRICAO, 
	                                            UMB.SIGLA, 
	                                            RECOMENDACAO.IDRECOMENDACAO, 
	                                            IA.IDTALHAO, 
	                                            TALHAO.NOME AS TALHAO_DESCRICAO, 
	                                            UMAREA.SIGLA AS SIGLA_AREA, 
	                                            PRODREC.DESCRICAO AS INSUMO_RECOMENDACAO, 
	                                            UMREC.SIGLA AS SIGLA_RECOMENDACAO, 
	                                            RECOMENDACAO.QUANTIDADE AS QUANT_RECOMENDACAO, 
	                                            PVI.DESCRICAO ||' - '|| LVI.DESCRICAO AS PROPRIEDADE_DESCRICAO,  
	                                            VI.IDVINCULOIMOBILIARIO,
	                                            SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
	                                            SAFRA.IDSAFRA, 
	                                            IA.DATAAPLICACAO, 
	                                            IA.VALOR, 
	                                            IA.NUMERODEUNIDADESDOPRODUTO,
	                                            PRODUTO.QUANTIDADEAPRESENTACAO AS PRODUTO_QUANTIDADEAPRESENTACAO,
                                                IA.IDINSUMOPLANEJADO,
                                                IA.QUANTIDADETOTAL
                                           FROM INSUMOAPLICADO IA 
                                          INNER JOIN ATENDIMENTO ON (IA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO) 
                                          INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = ATENDIMENTO.IDUSUARIO) 
                        	              INNER JOIN PRODUTO ON (IA.IDPRODUTO = PRODUTO.IDPRODUTO) 
                                          INNER JOIN UNIDADEDEMEDIDA UMB ON (PRODUTO.IDUNIDADEDEMEDIDA = UMB.IDUNIDADEDEMEDIDA) 
                        	              INNER JOIN SAFRA ON (SAFRA.IDSAFRA = IA.IDSAFRA) 
                        	               LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = IA.IDVINCULOIMOBILIARIO
                        	               LEFT JOIN PROPRIEDADE PVI ON (PVI.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                        	               LEFT JOIN LOCAL LVI ON (LVI.IDLOCAL = VI.IDLOCAL) 
                        	               LEFT JOIN TALHAO ON (TALHAO.IDTALHAO = IA.IDTALHAO) 
                        	               LEFT JOIN TALHAOFISICO ON (TALHAO.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                        	               LEFT JOIN UNIDADEDEMEDIDA UMAREA ON (UMAREA.IDUNIDADEDEMEDIDA = IA.IDUNIDADEDEMEDIDAAREA) 
                        	               LEFT JOIN RECOMENDACAO ON (RECOMENDACAO.IDRECOMENDACAO = IA.IDRECOMENDACAO) 
                        	               LEFT JOIN PRODUTO PRODREC ON (RECOMENDACAO.IDPRODUTO = PRODREC.IDPRODUTO) 
                        	               LEFT JOIN UNIDADEDEMEDIDA UMREC ON (PRODREC.IDUNIDADEDEMEDIDA = UMREC.IDUNIDADEDEMEDIDA) 
                                          WHERE ATENDIMENTO.IDPARCEIRO = ? 
                                            AND COALESCE(SAFRA.ATIVO, 1) = 1
                                            AND ATENDIMENTO.IDPARCEIRO IN ("+ CORPO_LOCALPROPRIEDADEPORUSUARIO +")";
                                              
            // Sorted by season description in descending text order, then by property description,
            // plot name and product description.
            return Select<InsumoAplicado>(consulta, parameter, " ORDER BY SAFRA.DESCRICAO DESC, PROPRIEDADE_DESCRICAO,TALHAO.NOME,PRODUTO.DESCRICAO");
        }

        /// <summary>
        /// Returns the applied input with this key if its attendance belongs to the given partner
        /// and its season is active or has no ATIVO value, and FirstOrDefault gives null when
        /// nothing matches. Unlike the producer list, it does not join USUARIO, apply the per-user
        /// filter or select QUANTIDADETOTAL, so those values are not read here.
        /// </summary>
        public InsumoAplicado findInsumoAplicado(long idParceiro, long idInsumoAplicado)
        {
            // Order is partner first, then record key, matching the WHERE placeholders.
            object[] parameter = new object[] { idParceiro, idInsumoAplicado };

            return Select<InsumoAplicado>(@"SELECT IDINSUMOAPLICADO, 
	                                            IA.OBSERVACAO, 
	                                            IA.QUANTIDADE, 
	                                            IA.AREA, 
	                                            IA.IDPRODUTO, 
	                                            IA.IDUNIDADEDEMEDIDA, 
                                                VI.IDPROPRIEDADE,
	                                            PRODUTO.DESCRICAO AS PRODUTO_DESCRICAO, 
	                                            UMB.SIGLA, 
	                                            RECOMENDACAO.IDRECOMENDACAO, 
	                                            IA.IDTALHAO, 
	                                            TALHAO.NOME AS TALHAO_DESCRICAO, 
	                                            UMAREA.SIGLA AS SIGLA_AREA, 
	                                            PRODREC.DESCRICAO AS INSUMO_RECOMENDACAO, 
	                                            UMREC.SIGLA AS SIGLA_RECOMENDACAO, 
	                                            RECOMENDACAO.QUANTIDADE AS QUANT_RECOMENDACAO, 
	                                            PVI.DESCRICAO ||' - '|| LVI.DESCRICAO AS PROPRIEDADE_DESCRICAO,  
	                                            VI.IDVINCULOIMOBILIARIO,
                                                SAFRA.DESCRICAO AS SAFRA_DESCRICAO, 
	                                            SAFRA.IDSAFRA, 
	                                            IA.DATAAPLICACAO, 
	                                            IA.VALOR, 
	                                            IA.NUMERODEUNIDADESDOPRODUTO,
	                                            PRODUTO.QUANTIDADEAPRESENTACAO AS PRODUTO_QUANTIDADEAPRESENTACAO,
                                                IA.IDINSUMOPLANEJADO 
                                         FROM INSUMOAPLICADO IA 
                                           INNER JOIN ATENDIMENTO ON (IA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO) 
                        	               INNER JOIN PRODUTO ON (IA.IDPRODUTO = PRODUTO.IDPRODUTO) 
                                           INNER JOIN UNIDADEDEMEDIDA UMB ON (PRODUTO.IDUNIDADEDEMEDIDA = UMB.IDUNIDADEDEMEDIDA) 
                        	               INNER JOIN SAFRA ON (SAFRA.IDSAFRA = IA.IDSAFRA) 
                                           LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = IA.IDVINCULOIMOBILIARIO
                        	               LEFT JOIN PROPRIEDADE PVI ON (PVI.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                        	               LEFT JOIN LOCAL LVI ON (LVI.IDLOCAL = VI.IDLOCAL) 
                        	               LEFT JOIN TALHAO ON (TALHAO.IDTALHAO = IA.IDTALHAO) 
                        	               LEFT JOIN TALHAOFISICO ON (TALHAO.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                        	               LEFT JOIN UNIDADEDEMEDIDA UMAREA ON (UMAREA.IDUNIDADEDEMEDIDA = IA.IDUNIDADEDEMEDIDAAREA) 
                        	               LEFT JOIN RECOMENDACAO ON (RECOMENDACAO.IDRECOMENDACAO = IA.IDRECOMENDACAO) 
                        	               LEFT JOIN PRODUTO PRODREC ON (RECOMENDACAO.IDPRODUTO = PRODREC.IDPRODUTO) 
                        	               LEFT JOIN UNIDADEDEMEDIDA UMREC ON (PRODREC.IDUNIDADEDEMEDIDA = UMREC.IDUNIDADEDEMEDIDA) 
                                         WHERE ATENDIMENTO.IDPARCEIRO = ? AND IA.IDINSUMOAPLICADO = ? AND (SAFRA.ATIVO IS NULL OR SAFRA.ATIVO = 1)", parameter, " ORDER BY SAFRA.DESCRICAO DESC, PROPRIEDADE_DESCRICAO,TALHAO.NOME,PRODUTO.DESCRICAO").FirstOrDefault();
        }

        /// <summary>
        /// Returns a lighter projection of one attendance's applied inputs: keys, observation,
        /// quantity, area, product, unit and land link, with no descriptions. Rows whose season is
        /// missing are dropped by the INNER JOIN, and seasons with ATIVO other than 1 or null are
        /// excluded.
        /// </summary>
        public List<InsumoAplicado> findInsumoAplicadoPorAtendimento(long idAtendimento)
        {
            object[] parameter = new object[] { idAtendimento };

            return Select<InsumoAplicado>(@"SELECT IA.IDINSUMOAPLICADO, 
	                                            IA.OBSERVACAO, 
	                                            IA.QUANTIDADE, 
	                                            IA.AREA, 
	                                            IA.IDPRODUTO, 
                                                IA.IDATENDIMENTO,
	                                            IA.IDUNIDADEDEMEDIDA, 
                                                VI.IDVINCULOIMOBILIARIO	                                            
                                         FROM INSUMOAPLICADO IA 
                                           INNER JOIN ATENDIMENTO ON (IA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO) 
                        	               INNER JOIN SAFRA ON (SAFRA.IDSAFRA = IA.IDSAFRA) 
                                           LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = IA.IDVINCULOIMOBILIARIO                        	               
                                          WHERE IA.IDATENDIMENTO = ? AND (SAFRA.ATIVO IS NULL OR SAFRA.ATIVO = 1)", parameter, " ORDER BY SAFRA.DESCRICAO DESC");
        }

        /// <summary>
        /// True when at least one INSUMOPULVERIZADO row references this applied input; for example,
        /// a count of 2 gives true and 0 gives false.
        /// </summary>
        public bool insumoPulverizado(long idinsumoaplicado)
        {
            return this.ExecuteScalar<int>("SELECT COUNT(*) FROM INSUMOPULVERIZADO WHERE IDINSUMOAPLICADO = ?", idinsumoaplicado, "") > 0;
        }
    }
}
