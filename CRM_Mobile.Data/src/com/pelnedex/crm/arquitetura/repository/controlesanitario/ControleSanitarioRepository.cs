/*
 * Maintains the CONTROLESANITARIO table of sanitary controls through one shared repository
 * instance. Controls can be listed, loaded by ID, saved and deleted. Salvar decides between insert
 * and update by whether the ID is still -1. Insert takes a new ID from
 * DralaTra.getInstance().getNextID for the table name and stamps DATACADASTRO from
 * Contexto.Instance.DataHoraAtual. Excluir clears the control's branch and property links before
 * removing the control itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.controlesanitario
{
    public class ControleSanitarioRepository : Repository
    {
        private static ControleSanitarioRepository _Instance = null;

        public static ControleSanitarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance =
                        new ControleSanitarioRepository();
                }
                return _Instance;
            }
        }
        
        /// <summary>
        /// Removes the rows that reference the control by IDCONTROLESANITARIO, first in
        /// CONTROLESANITARIOFILIAL and then in CONTROLESANITARIOVI, before the control row. The
        /// result is true after the three calls, without looking at their outcomes.
        /// </summary>
        public Boolean Excluir(Int64 ID)
        {
            Delete("CONTROLESANITARIOFILIAL", "IDCONTROLESANITARIO", ID);
            Delete("CONTROLESANITARIOVI", "IDCONTROLESANITARIO", ID);
            Delete("CONTROLESANITARIO", ID);

            return true;
        }

        /// <summary>
        /// Returns every control, active or not, with no filter or ordering.
        /// </summary>
        public List<ControleSanitario> Select()
        {
            return Select<ControleSanitario>(@"SELECT IDCONTROLESANITARIO, 
                                                      CODIGO, 
                                                      DESCRICAO, 
                                                      VALIDADEDAVACINA, 
                                                      ATIVO, 
                                                      IDUSUARIO, 
                                                      OBRIGATORIO 
                                                 FROM CONTROLESANITARIO");
        }

        /// <summary>
        /// The six shared values are added in the column order that both statements use. For an
        /// insert, the ID is put in front and DATACADASTRO at the end, which gives eight values for
        /// eight placeholders. For an update, the ID goes at the end, which gives seven values, the
        /// seventh binding the WHERE.
        /// </summary>
        public Boolean Salvar(ControleSanitario ControleSanitario)
        {

            DCTipoOperacao tipoOperacao = DCTipoOperacao.EDICAO;

            if (ControleSanitario.IDControleSanitario == -1)
            {
                tipoOperacao = DCTipoOperacao.INSERCAO;
                ControleSanitario.IDControleSanitario = DralaTra.getInstance().getNextID("CONTROLESANITARIO");
            }

            List<Object> parametros = new List<Object>();
            parametros.Add(ControleSanitario.Codigo);
            parametros.Add(ControleSanitario.Descricao);
            parametros.Add(ControleSanitario.ValidadeDaVacina);
            // Booleans are stored as 1 or 0. The other repositories test for that form, as in
            // CS.ATIVO = 1.
            parametros.Add(ControleSanitario.Ativo ? 1 : 0);
            parametros.Add(ControleSanitario.IDUsuario);
            parametros.Add(ControleSanitario.Obrigatorio ? 1 : 0);

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    {
                        parametros.Insert(0, ControleSanitario.IDControleSanitario);
                        parametros.Add(Contexto.Instance.DataHoraAtual);

                        return (Insert(@"INSERT 
                                      INTO CONTROLESANITARIO (IDCONTROLESANITARIO, 
                                                              CODIGO, 
                                                              DESCRICAO, 
                                                              VALIDADEDAVACINA, 
                                                              ATIVO, 
                                                              IDUSUARIO, 
                                                              OBRIGATORIO, 
                                                              DATACADASTRO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?)", parametros.ToArray(), true, true)) > 0;
                    }
                case DCTipoOperacao.EDICAO:
                    {
                        parametros.Add(ControleSanitario.IDControleSanitario);

                        return Execute(@"UPDATE CONTROLESANITARIO 
                                        SET CODIGO = ?, 
                                            DESCRICAO = ?, 
                                            VALIDADEDAVACINA = ?, 
                                            ATIVO = ?, 
                                            IDUSUARIO = ?,
                                            OBRIGATORIO = ? 
                                      WHERE IDCONTROLESANITARIO = ?", parametros.ToArray()) > 0;
                    }
            }

            return false;
        }

        /// <summary>
        /// Loads one control by ID. FirstOrDefault yields null when no row matches.
        /// </summary>
        public ControleSanitario GetPorID(Int64 ID)
        {
            return Select<ControleSanitario>(@"SELECT IDCONTROLESANITARIO, 
                                                      CODIGO, 
                                                      DESCRICAO, 
                                                      VALIDADEDAVACINA, 
                                                      ATIVO, 
                                                      IDUSUARIO, 
                                                      OBRIGATORIO 
                                                 FROM CONTROLESANITARIO
                                                WHERE IDCONTROLESANITARIO = ?",
                                                       ID).FirstOrDefault();
        }
    }
}
