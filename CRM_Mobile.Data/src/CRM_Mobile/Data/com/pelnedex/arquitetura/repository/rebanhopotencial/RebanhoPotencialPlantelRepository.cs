/*
 * Stores and reads herd potential records, which hold animal type, breed, category, technology
 * level, head count, milk production and potential figures for a physical plot. Salvar treats ID
 * -1 as a new record and inserts it with a generated ID and a creation stamp; any other ID is
 * updated in place. Select and GetPorID read records back through their link to a property and
 * join the lookup tables for descriptions. Technology levels of the current business group are
 * listed, and ObterValorPotencial sums the potential of livestock packages valid today for a given
 * set of keys. One lazily created instance is shared.
 */
using CRM_Mobile.Data;
using CRM_Mobile.Domain;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial
{
    public class RebanhoPotencialPlantelRepository :
         Repository, IRepository<RebanhoPotencial>
    {
        #region Atributes
        private static RebanhoPotencialPlantelRepository _Instance;
        /// <summary>
        /// The instance is created on the first read and reused afterwards.
        /// </summary>
        public new static RebanhoPotencialPlantelRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RebanhoPotencialPlantelRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true when the insert affects at least one row, or when the update affects
        /// exactly one.
        /// </summary>
        public bool Salvar(RebanhoPotencial RebanhoPotencial)
        {
            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERACAO;

            // -1 is the only marker for a new record. Any other value goes to UPDATE, even one
            // that is not in the table; that UPDATE then matches no row and returns false.
            if (RebanhoPotencial.IDRebanhoPotencial == -1)
            {
                tipoOperacao = DCTipoOperacao.INCLUSAO;
                // The new ID is written back into the object that was passed in, so the caller
                // holds it after the call.
                RebanhoPotencial.IDRebanhoPotencial = DralaTra.getInstance().getNextID("REBANHOPOTENCIAL");
            }

            List<object> values = new List<object>();
            string cm = "";

            // tipoOperacao starts as ALTERACAO and changes to INCLUSAO only for the -1 marker, so
            // the final return false is reached for no input.
            switch (tipoOperacao)
            {
                case DCTipoOperacao.INCLUSAO:

                    // Sixteen values, in the same order as the columns of the INSERT below.
                    values.Add(RebanhoPotencial.IDRebanhoPotencial);
                    values.Add(RebanhoPotencial.DataLevantamento);
                    values.Add(RebanhoPotencial.IDTipoAnimal);
                    values.Add(RebanhoPotencial.IDRaca);
                    values.Add(RebanhoPotencial.IDCategoriaAnimal);
                    values.Add(RebanhoPotencial.AreaLocacao);
                    values.Add(RebanhoPotencial.IDTalhaoFisico);
                    values.Add(RebanhoPotencial.NumeroAnimais);
                    values.Add(RebanhoPotencial.IDNivelTecnologico);
                    values.Add(RebanhoPotencial.Potencial);
                    values.Add(RebanhoPotencial.PotencialTotal);
                    values.Add(RebanhoPotencial.UtilizaInseminacaoArtificial);
                    values.Add(RebanhoPotencial.ProducaoLitros);
                    values.Add(RebanhoPotencial.MediaProducaoLitros);
                    // The creation time and the user are set only on insert; the UPDATE leaves
                    // DATAHORACADASTRO and IDUSUARIO unchanged.
                    values.Add(Domain.Contexto.Instance.DataHoraAtual);
                    values.Add(MobileContext.Instance.getIdUsuario());


                    // The statements in Salvar write no PROPRIEDADEREBANHOPOTENCIAL row, while
                    // Select and GetPorID both inner join that table. A record is therefore read
                    // back only once a link row to a property exists.
                    return this.Insert(@"INSERT 
                                      INTO REBANHOPOTENCIAL (IDREBANHOPOTENCIAL,
                                                              DATALEVANTAMENTO,
                                                              IDTIPOANIMAL,
                                                              IDRACA,
                                                              IDCATEGORIAANIMAL,
                                                              AREADEALOCACAO,
                                                              IDTALHAOFISICO,
                                                              NUMERODEANIMAIS,
                                                              IDNIVELTECNOLOGICO,
                                                              POTENCIAL,
                                                              POTENCIALTOTAL,
                                                              UTILIZAINSEMINACAOARTIFICIAL,
                                                              PRODUCAODELITROS,
                                                              MEDIAPRODUCAOLITROS,
                                                              DATAHORACADASTRO,
                                                              IDUSUARIO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ? , ?, ?)", values.ToArray()) > 0;

                case DCTipoOperacao.ALTERACAO:

                    // Thirteen SET values come first, then the key. IDTalhaoFisico moves after
                    // UtilizaInseminacaoArtificial to match the SET order; in the insert list it
                    // is seventh.
                    values.Add(RebanhoPotencial.DataLevantamento);
                    values.Add(RebanhoPotencial.IDTipoAnimal);
                    values.Add(RebanhoPotencial.IDRaca);
                    values.Add(RebanhoPotencial.IDCategoriaAnimal);
                    values.Add(RebanhoPotencial.AreaLocacao);
                    values.Add(RebanhoPotencial.NumeroAnimais);
                    values.Add(RebanhoPotencial.IDNivelTecnologico);
                    values.Add(RebanhoPotencial.Potencial);
                    values.Add(RebanhoPotencial.PotencialTotal);
                    values.Add(RebanhoPotencial.UtilizaInseminacaoArtificial);
                    values.Add(RebanhoPotencial.IDTalhaoFisico);
                    values.Add(RebanhoPotencial.ProducaoLitros);
                    values.Add(RebanhoPotencial.MediaProducaoLitros);
                    values.Add(RebanhoPotencial.IDRebanhoPotencial);

                    cm = @"UPDATE REBANHOPOTENCIAL SET 
                                             DATALEVANTAMENTO = ?,
                                             IDTIPOANIMAL = ?,
                                             IDRACA = ?,
                                             IDCATEGORIAANIMAL = ?,
                                             AREADEALOCACAO = ?,
                                             NUMERODEANIMAIS = ?,
                                             IDNIVELTECNOLOGICO = ?,
                                             POTENCIAL = ?,
                                             POTENCIALTOTAL = ?,
                                             UTILIZAINSEMINACAOARTIFICIAL = ?,
                                             IDTALHAOFISICO = ? ,
                                             PRODUCAODELITROS = ? ,
                                             MEDIAPRODUCAOLITROS = ? 
                                      WHERE IDREBANHOPOTENCIAL = ?";

                    // Requires exactly one changed row. Zero rows, as for an unknown ID, gives
                    // false, and so does more than one.
                    return base.Execute(cm, values.ToArray()) == 1;
            }

            return false;
        }

        public bool Excluir(long IDRebanhoPotencial)
        {
            // Success is reported only when exactly one row was deleted.
            return base.Delete("REBANHOPOTENCIAL", IDRebanhoPotencial) == 1;
        }

        public List<RebanhoPotencial> Select()
        {
            // There is no WHERE clause, so records of every property are returned, and a record
            // linked to two properties comes back twice. The INNER JOIN on TALHAOFISICO drops
            // records whose plot is missing. The LEFT JOINs keep records with an unknown type,
            // breed or category, and return null descriptions for them. COALESCE turns null
            // counts, potentials and litres into 0.
            string cm = @"SELECT 
                                                RP.IDREBANHOPOTENCIAL,
                                                RP.DATALEVANTAMENTO,
                                                RP.IDTIPOANIMAL,
                                                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                                RP.IDRACA,
                                                RA.DESCRICAO AS DESCRICAO_RACA,
                                                RP.IDCATEGORIAANIMAL,
                                                CT.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                                RP.AREADEALOCACAO,
                                                RP.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                T.NOME AS DESCRICAO_TALHAOFISICO,
                                                COALESCE(RP.NUMERODEANIMAIS, 0) as NUMERODEANIMAIS,
                                                RP.IDNIVELTECNOLOGICO,
                                                COALESCE(RP.POTENCIAL, 0) as POTENCIAL,
                                                COALESCE(RP.POTENCIALTOTAL, 0) as POTENCIALTOTAL,
                                                RP.UTILIZAINSEMINACAOARTIFICIAL,
                                                COALESCE(RP.PRODUCAODELITROS, 0) as PRODUCAODELITROS,
                                                COALESCE(RP.MEDIAPRODUCAOLITROS, 0) as MEDIAPRODUCAOLITROS,
                                                RP.DATAHORACADASTRO,
                                                IDUSUARIO

                                              FROM PROPRIEDADEREBANHOPOTENCIAL POT
                                              INNER JOIN REBANHOPOTENCIAL RP ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL 
                                              LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE 
                                              LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RP.IDTIPOANIMAL
                                              LEFT JOIN RACA RA ON RA.IDRACA = RP.IDRACA
                                              LEFT JOIN CATEGORIAANIMAL CT ON CT.IDCATEGORIAANIMAL = RP.IDCATEGORIAANIMAL
                                              INNER JOIN TALHAOFISICO T ON RP.IDTALHAOFISICO = T.IDTALHAOFISICO ";
            return base.Select<RebanhoPotencial>(cm);
        }

        public RebanhoPotencial GetPorID(long IDRebanhoPotencial)
        {
            // Differs from Select in two ways. It also joins NIVELTECNOLOGICO for the level's
            // description. It uses a LEFT JOIN on TALHAOFISICO, so a record whose plot is missing
            // is still found, with a null plot name. The property link stays an INNER JOIN:
            // FirstOrDefault keeps the first row when several links exist and gives null when none
            // exists.
            string cm = @"SELECT 
                                                RP.IDREBANHOPOTENCIAL,
                                                RP.DATALEVANTAMENTO,
                                                RP.IDTIPOANIMAL,
                                                TA.DESCRICAO AS DESCRICAO_TIPOANIMAL,
                                                RP.IDRACA,
                                                RA.DESCRICAO AS DESCRICAO_RACA,
                                                RP.IDCATEGORIAANIMAL,
                                                CT.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                                RP.AREADEALOCACAO,
                                                RP.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                T.NOME AS DESCRICAO_TALHAOFISICO,
                                                COALESCE(RP.NUMERODEANIMAIS, 0) as NUMERODEANIMAIS,
                                                RP.IDNIVELTECNOLOGICO,
                                                NI.DESCRICAO AS NIVELTECNOLOGICO_DESCRICAO, 
                                                COALESCE(RP.POTENCIAL, 0) as POTENCIAL,
                                                COALESCE(RP.POTENCIALTOTAL, 0) as POTENCIALTOTAL,
                                                RP.UTILIZAINSEMINACAOARTIFICIAL,
                                                COALESCE(RP.PRODUCAODELITROS, 0) as PRODUCAODELITROS,
                                                COALESCE(RP.MEDIAPRODUCAOLITROS, 0) as MEDIAPRODUCAOLITROS,
                                                RP.DATAHORACADASTRO,
                                                IDUSUARIO

                                              FROM REBANHOPOTENCIAL RP 
                                              INNER JOIN PROPRIEDADEREBANHOPOTENCIAL POT ON RP.IDREBANHOPOTENCIAL = POT.IDREBANHOPOTENCIAL 
                                              LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = POT.IDPROPRIEDADE 
                                              LEFT JOIN TIPOANIMAL TA ON TA.IDTIPOANIMAL = RP.IDTIPOANIMAL
                                              LEFT JOIN RACA RA ON RA.IDRACA = RP.IDRACA
                                              LEFT JOIN CATEGORIAANIMAL CT ON CT.IDCATEGORIAANIMAL = RP.IDCATEGORIAANIMAL
                                              LEFT JOIN NIVELTECNOLOGICO NI ON NI.IDNIVELTECNOLOGICO = RP.IDNIVELTECNOLOGICO
                                              LEFT JOIN TALHAOFISICO T ON RP.IDTALHAOFISICO = T.IDTALHAOFISICO
                                                WHERE RP.IDREBANHOPOTENCIAL = ? ";

            return base.Select<RebanhoPotencial>(cm, IDRebanhoPotencial).FirstOrDefault();
        }

        /// <summary>
        /// When incluiInativos is false, COALESCE(ATIVO, 1) counts a null ATIVO as active. For
        /// example, a row with ATIVO null is listed and a row with ATIVO 0 is not. When
        /// incluiInativos is true, the WHERE clause reduces to the group filter alone. The ORDER BY
        /// text is passed as the third argument of Select rather than written into the query.
        /// </summary>
        public List<NivelTecnologico> finNivelTecnologicoDoGrupo(bool incluiInativos = false)
        {
            string cm = @"SELECT IDNIVELTECNOLOGICO, 
                                                                                  CODIGO, 
                                                                                  DESCRICAO, 
                                                                                  COALESCE(ATIVO, 1) as ATIVO 
                                                                             FROM NIVELTECNOLOGICO 
                                                                            WHERE " + (!incluiInativos ? " COALESCE(ATIVO, 1) = 1 AND " : string.Empty) + @" IDGRUPOEMPRESARIAL = ?";
            return base.Select<NivelTecnologico>(cm, MobileContext.Instance.getIdGrupoEmpresarial(), @" ORDER BY DESCRICAO");
        }

        /// <summary>
        /// Looks up one level by ID regardless of group or active flag, and returns null when the
        /// ID is absent.
        /// </summary>
        public NivelTecnologico GetNivelTecnologico(long IDNivelTecnologico)
        {
            string cm = @"SELECT IDNIVELTECNOLOGICO, 
                                               CODIGO, 
                                               DESCRICAO, 
                                               COALESCE(ATIVO, 1) as ATIVO 
                                               FROM NIVELTECNOLOGICO 
                                               WHERE IDNIVELTECNOLOGICO = ? ";
            return base.Select<NivelTecnologico>(cm, IDNivelTecnologico).FirstOrDefault();
        }

        /// <summary>
        /// Sums the matching rows instead of picking one, so several packages valid today for the
        /// same four keys add up. When none match, COALESCE returns 0 rather than null. Both
        /// validity bounds are inclusive and compared as dates, so a package starting or ending
        /// today still counts. The four long keys are formatted directly into the SQL text instead
        /// of being passed as ? parameters.
        /// </summary>
        public decimal ObterValorPotencial(long IDTipoAnimal, long IDRaca, long IDCategoria, long IDNivelTecnologico)
        {
            string cm = string.Format(@"SELECT COALESCE( SUM(P.POTENCIAL),0) AS POTENCIAL
                                                   FROM PACOTEPECUARIO P                                
                                                  WHERE P.IDTIPOANIMAL = {0}
                                                  AND P.IDRACA = {1}
                                                  AND P.IDCATEGORIAANIMAL = {2}
                                                  AND P.IDNIVELTECNOLOGICO = {3}
                                                  AND DATE('NOW') >= DATE(DATAINICIOVIGENCIA)
                                                  AND DATE('NOW') <= DATE(DATAFIMVIGENCIA)",
                                        IDTipoAnimal, IDRaca, IDCategoria, IDNivelTecnologico);

            return base.ExecuteScalar<decimal>(cm);
        }

        #endregion Methods
    }
}
