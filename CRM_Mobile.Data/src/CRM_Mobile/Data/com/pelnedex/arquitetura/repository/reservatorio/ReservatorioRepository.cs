/*
 * Reads reservoir records from RESERVATORIO and lists the properties of a partner whose reservoir
 * is not regulated. Queries run through the inherited Select and SelectAsync, with values bound to
 * the ? placeholders. Instance lazily creates one shared repository and keeps it.
 */
using com.pelnedex.crm.arquitetura.repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.contracts;
using CRM_Mobile.Domain.com.pelnedex.cm.contracts.reservatorio;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.reservatorio;
using com.pelnedex.crm.domain.propriedade;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.reservatorio
{
    public class ReservatorioRepository : Repository, IReservatorioRepository, IRepository<Reservatorio>
    {
        private static ReservatorioRepository _Instance;

        public static ReservatorioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ReservatorioRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns only rows with ATIVO = 1. The async variant below runs the same query through
        /// SelectAsync.
        /// </summary>
        public List<Reservatorio> getListaReservatoriosAtivos()
        {
            string query = "SELECT IDRESERVATORIO, CODIGO, DESCRICAO, ATIVO, REGULAMENTADO FROM RESERVATORIO WHERE ATIVO = 1";
            return this.Select<Reservatorio>(query);
        }

        public async Task<List<Reservatorio>> getListaReservatoriosAtivosAsync()
        {
            string query = "SELECT IDRESERVATORIO, CODIGO, DESCRICAO, ATIVO, REGULAMENTADO FROM RESERVATORIO WHERE ATIVO = 1";
            return await this.SelectAsync<Reservatorio>(query);
        }

        /// <summary>
        /// Walks from PROPRIEDADE through VINCULOIMOBILIARIO and LOCAL to the partner, keeps the
        /// properties whose reservoir has REGULAMENTADO = 0, and returns their descriptions.
        /// Because the WHERE tests R.REGULAMENTADO, a property with no reservoir (null from the
        /// LEFT JOIN) is left out. A property linked through several locations can appear more than
        /// once, since no DISTINCT is applied.
        /// </summary>
        public List<string> GetPropriedadesComReservatorioIrregular(long idParceiro)
        {
            List<string> Retorno = new List<string>();

            string SQL = @"SELECT P.DESCRICAO FROM PROPRIEDADE P
                                INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = P.IDPROPRIEDADE
                                INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = L.IDPARCEIRO
                                LEFT JOIN RESERVATORIO R ON R.IDRESERVATORIO = P.IDRESERVATORIO
                                WHERE PARCEIRO.IDPARCEIRO = ? AND R.REGULAMENTADO = 0";

            List<Propriedade> Propriedades = base.Select<Propriedade>(SQL, idParceiro);

            if (Propriedades.Count > 0)
            {
                foreach (Propriedade propriedade in Propriedades)
                {
                    Retorno.Add(propriedade.descricao);
                }
            }

            return Retorno;
        }

        public bool Excluir(long ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the active reservoir with that id. When nothing matches, including when the
        /// reservoir is inactive, it returns a new empty Reservatorio instead of null, so callers
        /// cannot detect a miss by testing for null.
        /// </summary>
        public Reservatorio GetPorID(long ID)
        {
            string query = "SELECT IDRESERVATORIO, CODIGO, DESCRICAO, ATIVO, REGULAMENTADO FROM RESERVATORIO WHERE IDRESERVATORIO = ? AND ATIVO = 1";

            List<Reservatorio> Response = this.Select<Reservatorio>(query, ID);

            if (Response.Count > 0)
            {
                return Response[0];
            }
            else
            {
                return new Reservatorio();
            }
        }

        public bool Salvar(Reservatorio entity)
        {
            throw new NotImplementedException();
        }

        public List<Reservatorio> Select()
        {
            throw new NotImplementedException();
        }
    }
}
