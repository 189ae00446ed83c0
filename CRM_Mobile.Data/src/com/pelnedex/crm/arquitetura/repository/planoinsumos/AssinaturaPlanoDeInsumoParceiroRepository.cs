/*
 * Reads and writes partner input-plan signature records in the ASSINATURAPLANODEINSUMOPARCEIRO
 * table through the inherited Delete, Select, Insert and Execute helpers, and is reached through a
 * single lazily created instance. Lookups fetch one record, either by its own ID or by the plan ID
 * it belongs to, and return null when no row matches. Salvar first calls GetPorID to choose
 * between an insert and an update, so the caller must set the record's ID before saving; nothing
 * here generates one. Excluir reports success only when the delete helper returns exactly 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.atendimento;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.utils;
using System.Data;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.planoinsumos;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    public class AssinaturaPlanoDeInsumoParceiroRepository : Repository<AssinaturaPlanoDeInsumoParceiro>, IRepository<AssinaturaPlanoDeInsumoParceiro>
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static AssinaturaPlanoDeInsumoParceiroRepository instance;

        /// <summary>
        /// Instancia do repositório do AssinaturaPlanoDeInsumoParceiroRepository.
        /// </summary>
        public static AssinaturaPlanoDeInsumoParceiroRepository Instance
        {

            get
            {
                // The instance is created on the first access, and the same object is returned on
                // every later access.
                if (instance == null)
                {
                    instance = new AssinaturaPlanoDeInsumoParceiroRepository();
                }
                return instance;
            }
        }

        public Boolean Excluir(long IDAssinaturaPlanoDeInsumoParceiro)
        {
            // The comparison makes the result true only when Delete returns exactly 1; any other
            // value, such as 0 when nothing matched, gives false.
            return this.Delete("ASSINATURAPLANODEINSUMOPARCEIRO", IDAssinaturaPlanoDeInsumoParceiro) == 1;
        }

        public com.pelnedex.crm.domain.planoinsumos.AssinaturaPlanoDeInsumoParceiro GetPorID(long IDAssinaturaPlanoDeInsumoParceiro)
        {
            string sql = @"SELECT IDASSINATURAPLANODEINSUMOPARCEIRO AS IDASSINATURAPLANODEINSUMOPARCEIRO,  
                                  IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,  
                                  DATAHORAASSINATURA AS DATAHORAASSINATURA,  
                                  ASSINATURA AS ASSINATURA
                             FROM ASSINATURAPLANODEINSUMOPARCEIRO
                            WHERE IDASSINATURAPLANODEINSUMOPARCEIRO = ?";

            // The single ? placeholder takes the ID, and FirstOrDefault gives null when no row
            // matches.
            return this.Select<com.pelnedex.crm.domain.planoinsumos.AssinaturaPlanoDeInsumoParceiro>(sql, IDAssinaturaPlanoDeInsumoParceiro).FirstOrDefault();
        }

        /// <summary>
        /// Obtem uma assinatura para um PlanoDeInsumoParceiro de acordo com o  IDPlanoDeInsumoParceiro passado.
        /// </summary>
        /// <param name="IDPlanoDeInsumoParceiro">ID do PlanoDeInsumoParceiro que deve retornar a assniatura.</param>
        /// <returns>AssinaturaPlanoDeInsumoParceiro.</returns>
        public com.pelnedex.crm.domain.planoinsumos.AssinaturaPlanoDeInsumoParceiro GetPorIDPlanoDeInsumoParceiro(long IDPlanoDeInsumoParceiro)
        {
            string sql = @"SELECT IDASSINATURAPLANODEINSUMOPARCEIRO AS IDASSINATURAPLANODEINSUMOPARCEIRO,  
                                  IDPLANODEINSUMOPARCEIRO AS IDPLANODEINSUMOPARCEIRO,  
                                  DATAHORAASSINATURA AS DATAHORAASSINATURA,  
                                  ASSINATURA AS ASSINATURA
                             FROM ASSINATURAPLANODEINSUMOPARCEIRO
                            WHERE IDPLANODEINSUMOPARCEIRO = ?";

            // Matches on the plan ID rather than the signature ID. When several signatures share
            // one plan, the first row the query returns is used, and null comes back when there is
            // none.
            return this.Select<com.pelnedex.crm.domain.planoinsumos.AssinaturaPlanoDeInsumoParceiro>(sql, IDPlanoDeInsumoParceiro).FirstOrDefault();
        }


        public bool Salvar(com.pelnedex.crm.domain.planoinsumos.AssinaturaPlanoDeInsumoParceiro assinaturaPlanoDeInsumoParceiro)
        {
            List<object> sqlParametros = new List<object>();

            // An existing row with the same ID selects the update path; otherwise a new row is
            // inserted with the caller's ID, so saving the same object twice updates it rather
            // than duplicating it.
            switch (this.GetPorID(assinaturaPlanoDeInsumoParceiro.IDAssinaturaPlanoDeInsumoParceiro) != null ? DCTipoOperacao.Alterar : DCTipoOperacao.Inserir)
            {
                case DCTipoOperacao.Inserir:
                    // Parameters bind to the ? placeholders by position, so this order must follow
                    // the column list below: ID, plan ID, signature, then date and time.
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.IDAssinaturaPlanoDeInsumoParceiro);
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.Assinatura);
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.DataHoraAssinatura);
                    // Success means Insert returned a value above zero.
                    return Insert(@"INSERT 
                                      INTO ASSINATURAPLANODEINSUMOPARCEIRO(IDASSINATURAPLANODEINSUMOPARCEIRO, 
                                                                           IDPLANODEINSUMOPARCEIRO, 
                                                                           ASSINATURA, 
                                                                           DATAHORAASSINATURA)
                                    VALUES (?, ?, ?, ?)", sqlParametros.ToArray()) > 0;

                case DCTipoOperacao.Alterar:
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.IDPlanoDeInsumoParceiro);
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.Assinatura);
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.DataHoraAssinatura);
                    // The ID is added last because it fills the WHERE placeholder, which comes
                    // after the three SET placeholders.
                    sqlParametros.Add(assinaturaPlanoDeInsumoParceiro.IDAssinaturaPlanoDeInsumoParceiro);
                    return this.Execute(@"UPDATE ASSINATURAPLANODEINSUMOPARCEIRO
                                        SET IDPLANODEINSUMOPARCEIRO = ?,
                                            ASSINATURA = ?,
                                            DATAHORAASSINATURA = ?
                                      WHERE IDASSINATURAPLANODEINSUMOPARCEIRO = ?", sqlParametros.ToArray()) > 0;
            }

            return false;
        }
    }
}
