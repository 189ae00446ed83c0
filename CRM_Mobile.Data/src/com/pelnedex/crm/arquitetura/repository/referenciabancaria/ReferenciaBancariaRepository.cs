/*
 * Reads and writes REFERENCIABANCARIA rows. Salvar never creates an ID: it asks
 * RegraReferencias.FindReferenciaBancaria whether the entity's Idreferenciabancaria is already
 * known. If so it updates; otherwise it inserts under the caller's ID. Reads return
 * IDREFERENCIABANCARIA, CONTA, IDAGENCIA, BANCO and AGENCIA, Excluir deletes by ID, and one shared
 * instance is reached through Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.referenciabancaria;
using com.pelnedex.crm.arquitetura.regras.referencias;

namespace com.pelnedex.crm.arquitetura.repository.referenciabancaria
{
    public class ReferenciaBancariaRepository : Repository, IRepository<ReferenciaBancaria>
    {
        private static ReferenciaBancariaRepository _Instance;
        public static ReferenciaBancariaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ReferenciaBancariaRepository();
                }
                return _Instance;
            }
        }

        public ReferenciaBancaria GetPorID(long IDReferenciaBancaria)
        {
            string sql = @"SELECT R.IDREFERENCIABANCARIA,
                                    R.CONTA,
                                    R.IDAGENCIA,
                                    R.BANCO,
                                    R.AGENCIA
                               FROM REFERENCIABANCARIA R 
                              WHERE R.IDREFERENCIABANCARIA = ?";
            // FirstOrDefault gives null when no row carries this ID.
            return Select<ReferenciaBancaria>(sql, IDReferenciaBancaria).FirstOrDefault();
        }

        public List<ReferenciaBancaria> Select()
        {
            // No WHERE or ORDER BY, so every row comes back in no set order.
            string sql = @"SELECT R.IDREFERENCIABANCARIA,
                                                       R.CONTA,
                                                       R.IDAGENCIA,
                                                       R.BANCO,
                                                       R.AGENCIA
                                                  FROM REFERENCIABANCARIA R";
            return Select<ReferenciaBancaria>(sql);
        }

        public bool Salvar(ReferenciaBancaria referenciaBancaria)
        {
            object[] parameters = null;
            DCTipoOperacao DCOperacao = DCTipoOperacao.INSERCAO;

            // Only Item2 of the returned tuple decides the branch: true leads to the UPDATE and
            // false keeps INSERCAO. Since no ID is generated here, it must be set on the entity
            // before Salvar is called, because the insert uses it unchanged.
            if (RegraReferencias.FindReferenciaBancaria(referenciaBancaria.Idreferenciabancaria, false).Item2)
                DCOperacao = DCTipoOperacao.ALTERACAO;

            switch (DCOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    // Values follow the column order of the INSERT; the result is true only when
                    // exactly one row was inserted.
                    parameters = new object[]{
                                            referenciaBancaria.Idreferenciabancaria, 
                                            referenciaBancaria.Conta,
                                            referenciaBancaria.Idagencia,
                                            referenciaBancaria.Banco, 
                                            referenciaBancaria.Agencia};

                    return Insert(@"INSERT 
                                      INTO REFERENCIABANCARIA (IDREFERENCIABANCARIA, 
                                                               CONTA, 
                                                               IDAGENCIA, 
                                                               BANCO, 
                                                               AGENCIA)
                                    VALUES (?, ?, ?, ?, ?)", parameters) == 1;
                case DCTipoOperacao.ALTERACAO:
                    // The ID moves to the end to fill the WHERE placeholder; an update that
                    // matches no row returns false.
                    parameters = new object[]{
                                            referenciaBancaria.Conta,
                                            referenciaBancaria.Idagencia,
                                            referenciaBancaria.Banco, 
                                            referenciaBancaria.Agencia,
                                            referenciaBancaria.Idreferenciabancaria};

                    return Execute(@"UPDATE REFERENCIABANCARIA 
                                        SET CONTA = ?,
                                            IDAGENCIA = ?,
                                            BANCO = ?,
                                            AGENCIA = ?
                                      WHERE IDREFERENCIABANCARIA = ?", parameters) == 1;
            }

            // The switch lacks a default, so this return gives every path a value.
            return false;
        }

        public bool Excluir(long ID)
        {
            // The outcome of Delete is not checked; true is returned once the call returns.
            Delete("REFERENCIABANCARIA", "IDREFERENCIABANCARIA", ID);
            return true;
        }
    }
}
