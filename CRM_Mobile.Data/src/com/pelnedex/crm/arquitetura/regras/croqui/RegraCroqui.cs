/*
 * Static rules for croquis: saving, reading and deleting their points either through the shared
 * CroquiRepository or, in emMemoria mode, on the planting plans held in
 * RegraAtendimento.atendimento, where changes are only flagged (novo, alterado, excluido). Points
 * read from the property, occurrence, plot, sub-area and input tables are reordered with negative
 * ids first, then split into polygons at every pontoInicio point and turned into LatLngMaps lists
 * or Croqui objects. Geometry helpers compute path length, polygon areas in hectares or alqueires
 * and a spherical centroid, and draw polygons or polylines on a LayerPrimitives layer.
 * SalvarOuAtualizar, SalvarOuAtualizarCroquiPonto, FindCroquiPonto and both delete methods catch
 * exceptions, report them through DCUtils.EnviaInsights and return a success flag with a message
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.geocoordinatecroqui;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using Tuple = System.Tuple<bool, string>;
using com.pelnedex.crm.domain.point;
using com.pelnedex.crm.utils;
using com.pelnedex.arquitetura.regras.ocorrenciaidentificada;
using System.Globalization;
using OsmSharp.Math.Geo;
using OsmSharp.Math;
using OsmSharp.Units;
using OsmSharp;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.especieflorestal;
using com.pelnedex.crm.arquitetura.repository.croqui;

namespace com.pelnedex.crm.arquitetura.regras.croqui
{
    public class RegraCroqui
    {
        /// <summary>
        /// Single repository instance used by every database path in this class; methods pass the
        /// table names on each call, so the same instance serves PROPRIEDADE, TALHAO,
        /// OCORRENCIAIDENTIFICADA and the other croqui tables.
        /// </summary>
        static CroquiRepository croquiRep = CroquiRepository.Instance;

        /// <summary>
        /// Persists a croqui in one of two stores. With emMemoria false it writes to the
        /// repository, inserting when idCroqui is 0 and updating otherwise. With emMemoria true
        /// nothing is written: the croqui is attached to its planting plan in
        /// RegraAtendimento.atendimento with a novo or alterado flag. Returns (true, null) on
        /// success or (false, message) when anything throws.
        /// </summary>
        public static Tuple SalvarOuAtualizar(com.pelnedex.crm.domain.croqui.Croqui croqui, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    if (croqui.idCroqui == 0)
                    {
                        // The insert takes the current user id from MobileContext; the update
                        // below passes neither the description nor the user.
                        croquiRep.insertCroqui(croqui.tableCroqui,
                            croqui.descricao,
                            croqui.idParceiro,
                            MobileContext.Instance.getIdUsuario());
                    }
                    else
                    {
                        croquiRep.updateCroqui(croqui.tableCroqui, croqui.idParceiro, croqui.idCroqui);
                    }
                }
                else
                {
                    // The plan is matched by idPlanoPlantio equal to the croqui's id, and this
                    // lookup runs before a new id is assigned. If no plan matches, planoPlantio is
                    // null, the assignment below throws, and the catch turns that into (false,
                    // message).
                    var planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio.Where(s => s.idPlanoPlantio == croqui.idCroqui).FirstOrDefault();

                    if (croqui.idCroqui == 0)
                    {
                        // New in-memory croquis get their id from DralaTra.getInstance().getNextID
                        // for the croqui's table, and novo marks them as new.
                        croqui.idCroqui = DralaTra.getInstance().getNextID(croqui.tableCroqui);
                        croqui.novo = true;
                        planoPlantio.croqui = croqui;
                    }
                    else
                    {
                        // Existing croquis are only flagged alterado; the plan's reference is
                        // replaced with the passed object.
                        croqui.alterado = true;
                        planoPlantio.croqui = croqui;
                    }
                }
            }
            catch (Exception ex)
            {
                // Each exception is reported and turned into a false result, so callers must check
                // Item1 rather than expect an exception.
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple(false, ex.Message);
            }
            return new Tuple(true, null);
        }

        /// <summary>
        /// Only inserts. When the point counts as new it is written and its id is stored back on
        /// the object; otherwise nothing is written and the result is still (true, null). A given
        /// novo overrides the idCroquiPonto == 0 test: novo = true inserts even a point with id 42.
        /// </summary>
        public static Tuple SalvarOuAtualizarCroquiPonto(CroquiPonto croquiPonto, bool croquiPontoDePlanoPlantio = false, bool? novo = null)
        {
            try
            {
                // Coordinates are normalised to a dot decimal separator because
                // ProcessaPontosCroqui later parses them with the invariant culture; "-23,55"
                // becomes "-23.55".
                if (!croquiPonto.latitude.IsNullOrEmpty())
                {
                    croquiPonto.latitude = croquiPonto.latitude.Replace(",", ".");
                }
                if (!croquiPonto.longitude.IsNullOrEmpty())
                {
                    croquiPonto.longitude = croquiPonto.longitude.Replace(",", ".");
                }

                if ((novo.HasValue ? novo.Value : croquiPonto.idCroquiPonto == 0) == true)
                {
                    // The start-of-polygon flag sent to the repository is derived from ordem, so
                    // only the point with ordem 1 is stored as pontoInicio. A null insert result
                    // sets idCroquiPonto to 0 through GetValueOrDefault.
                    croquiPonto.idCroquiPonto = croquiRep.insertCroquiPonto(croquiPonto.tableCroqui,
                                                             croquiPonto.tableCroquiPonto, croquiPonto.latitude, croquiPonto.longitude,
                                                             croquiPonto.altitude, croquiPonto.idCroqui, croquiPonto.ordem,
                                                             croquiPonto.ordem.Equals(1), croquiPonto.descricao).GetValueOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizarCroquiPonto");
                return new Tuple(false, ex.Message);
            }
            return new Tuple(true, null);
        }

        public static void UpdateCroquiPontoDescricao(string tableCroqui, string descricao, List<long> idsPonto)
        {
            croquiRep.updateCroquiPontoDescricao(tableCroqui, descricao, idsPonto);
        }

        /// <summary>
        /// Returns (points, found, message). For the database the ORDER BY clause is built from the
        /// table names: with "PROPRIEDADE" and "PROPRIEDADEPONTO" it is " ORDER BY ORDEM,
        /// PROPRIEDADEPONTO.IDPROPRIEDADE". In memory the points come from the matching plan's
        /// croqui, and a missing plan or croqui throws inside the try, giving (null, false,
        /// message).
        /// </summary>
        public static Tuple<List<CroquiPonto>, bool, string> FindCroquiPonto(long idCroqui, string tableCroqui,
            string tableCroquiPonto, bool emMemoria = false)
        {
            string msnErro = "Registro não encontrado";
            List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> listCroquiPonto = null;

            try
            {

                if (!emMemoria)
                {
                    listCroquiPonto = croquiRep.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.ToString(), " ORDER BY ORDEM, " + tableCroquiPonto + ".ID" + tableCroqui);
                }
                else
                {
                    listCroquiPonto = RegraAtendimento.atendimento.listPlanoPlantio
                    .Where(s => s.idPlanoPlantio == idCroqui).FirstOrDefault().croqui.listCroquiPonto;
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindCroquiPonto");
                return new Tuple<List<CroquiPonto>, bool, string>(listCroquiPonto, false, ex.Message);
            }
            // A null list without an exception yields (null, false, "Registro não encontrado"); an
            // empty list counts as found.
            return new Tuple<List<CroquiPonto>, bool, string>(listCroquiPonto, listCroquiPonto != null,
                listCroquiPonto != null ? null : msnErro);
        }

        /// <summary>
        /// Database mode deletes the row and returns the repository's result. Memory mode never
        /// removes the point from the list; it only sets excluido, so readers of listCroquiPonto
        /// must skip flagged points themselves. A missing plan or point gives (false, "Registro não
        /// encontrado"), while a plan without a croqui throws and returns the exception message.
        /// </summary>
        public static Tuple ExcluirCroquiPonto(long idCroqui, long idCroquiPonto, string tablePonto, bool emMemoria = false)
        {
            string msgErro = "Registro não encontrado";
            bool deletadoBanco = false;

            try
            {
                if (!emMemoria)
                {
                    deletadoBanco = croquiRep.deleteCroquiPonto(tablePonto, idCroquiPonto);
                }
                else
                {
                    var planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio
                            .Where(s => s.idPlanoPlantio == idCroqui).FirstOrDefault();
                    if (planoPlantio != null)
                    {
                        var croquiPonto = planoPlantio.croqui.listCroquiPonto.Where(s => s.idCroquiPonto == idCroquiPonto).FirstOrDefault();
                        deletadoBanco = croquiPonto != null;
                        if (deletadoBanco)
                        {
                            croquiPonto.excluido = true;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple(false, ex.Message);
            }
            return new Tuple(deletadoBanco, !deletadoBanco ? msgErro : null);
        }

        /// <summary>
        /// Removes a whole croqui. The repository call receives both the croqui and point table
        /// names; in memory the plan's croqui is only flagged excluido and stays attached. The
        /// result is false with "Registro não encontrado" when no plan or croqui matches.
        /// </summary>
        public static Tuple Excluir(long idCroqui, string tableCroqui, string tablePonto, bool emMemoria = false)
        {
            string msgErro = "Registro não encontrado";
            bool deletadoBanco = false;

            try
            {
                if (!emMemoria)
                {
                    deletadoBanco = croquiRep.deleteCroqui(tableCroqui, tablePonto, idCroqui);
                }
                else
                {
                    var planoPlantio = RegraAtendimento.atendimento.listPlanoPlantio
                            .Where(s => s.idPlanoPlantio == idCroqui).FirstOrDefault();
                    if (planoPlantio != null)
                    {
                        deletadoBanco = planoPlantio.croqui != null;
                        if (deletadoBanco)
                        {
                            planoPlantio.croqui.excluido = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple(false, ex.Message);
            }
            return new Tuple(deletadoBanco, !deletadoBanco ? msgErro : null);
        }

        /// <summary>
        /// Sums the distances between consecutive coordinates in the window that starts at start
        /// and covers lenght entries. For start 2 and lenght 3 it adds the segments 2→3 and 3→4; a
        /// lenght of 0 or 1 returns 0. The window must lie inside the array or the indexing throws.
        /// </summary>
        public static double DistanceReal(GeoCoordinate[] coordinates, int start, int lenght)
        {
            double realDistance = 0;
            for (long i = start; i < lenght + start; i++)
            {
                // Skips the last index of the window, which has no following point, so the path is
                // not closed back to its start.
                if ((i + 1) < (lenght + start))
                {
                    realDistance += coordinates[i].DistanceReal(coordinates[i + 1]).Value;
                }
            }
            return realDistance;
        }

        /// <summary>
        /// Calcula area para croqui ponto em hectares
        /// </summary>
        /// <param name="latLngMaps"></param>
        /// <returns></returns>
        public static double Area(List<LatLngMaps> latLngMaps)
        {
            double area = 0;
            area = areaDoPoligono(latLngMaps);

            // The polygon area is treated as square metres, divided by 10000 for hectares and
            // rounded to two places: 25437 becomes 2.54.
            return System.Math.Round(area / 10000, 2);
        }

        /// <summary>
        /// Same as the LatLngMaps overload, but with parallel lists: the i-th entries of both form
        /// one vertex, so lngs must have at least as many items as lats.
        /// </summary>
        public static double Area(List<double> lats, List<double> lngs)
        {
            var Latitudes = lats.ToArray();
            var Longitudes = lngs.ToArray();

            double area = 0;
            area = areaDoPoligono(Latitudes, Longitudes);

            return System.Math.Round(area / 10000, 2);
        }

        /// <summary>
        /// Calcula a area da Poligono utilizando as coordenadas Geograficas
        /// </summary>
        /// <param name="pc"></param>
        /// <returns></returns>
        public static double CalculaArea(List<com.pelnedex.crm.domain.point.Point> pc)
        {
            int j;
            double area = 0;
            int num = pc.Count;
            // Shoelace (trapezoid) sum over each edge i→j, with j wrapping to 0 so the polygon
            // closes. For the unit square (0,0),(1,0),(1,1),(0,1) only edge 2→3 contributes
            // (0−1)·(1+1)/2 = −1, and Abs gives 1. The sign follows the vertex order, hence the
            // absolute value. Units are those of X and Y with no projection applied, and an empty
            // list returns 0.
            for (int i = 0; i < num; i++)
            {
                j = (i + 1) % num;
                area += (pc[j].X - pc[i].X) * (pc[i].Y + pc[j].Y) / 2;
            }
            return (System.Math.Abs(area));
        }

        /// <summary>
        /// Same planar shoelace sum as CalculaArea on parallel coordinate lists; coordY must be at
        /// least as long as coordX.
        /// </summary>
        public static double calculaArea(List<double> coordX, List<double> coordY)
        {
            int j;
            double area = 0;
            int num = coordX.Count;
            for (int i = 0; i < num; i++)
            {
                j = (i + 1) % num;
                area += (coordX[j] - coordX[i]) * (coordY[i] + coordY[j]) / 2;
            }
            return (System.Math.Abs(area));
        }

        /// <summary>
        /// Recebe a área calculada em hectares e retorna o valor convertido em alqueire
        /// </summary>
        /// <param name="area"></param>
        /// <returns></returns>
        public static double CalculaAreaAlqueire(double area)
        {
            // Example: 4.84 hectares / 2.42 = 2 alqueires.
            return area / 2.42;
        }

        public static LatLngMaps GetCentralGeoCoordinate(List<LatLngMaps> listLatLngMaps)
        {
            // Converts to GeoCoordinateCroqui and delegates to the IList overload; a List argument
            // binds to this overload rather than to the IEnumerable one below.
            GeoCoordinate geoCoordinate = GetCentralGeoCoordinate(listLatLngMaps.Select(s => new GeoCoordinateCroqui(s.latitude, s.longitude)).ToList());

            return new LatLngMaps(geoCoordinate.Latitude, geoCoordinate.Longitude); ;
        }

        /// <summary>
        /// Averages the points as unit vectors on a sphere and turns the mean vector back into
        /// latitude and longitude, so points on both sides of the ±180° meridian do not average to
        /// the wrong side. A single point is returned as the same instance. For (0,0) and (0,90)
        /// the mean vector is (0.5, 0.5, 0), giving latitude 0 and longitude 45. An empty list
        /// divides 0 by 0, so the result is NaN.
        /// </summary>
        public static GeoCoordinate GetCentralGeoCoordinate(IList<GeoCoordinateCroqui> geoCoordinates)
        {
            if (geoCoordinates.Count == 1)
            {
                return geoCoordinates.Single();
            }

            double x = 0;
            double y = 0;
            double z = 0;

            foreach (GeoCoordinateCroqui geoCoordinate in geoCoordinates)
            {
                var latitude = geoCoordinate.Latitude * System.Math.PI / 180;
                var longitude = geoCoordinate.Longitude * System.Math.PI / 180;

                x += System.Math.Cos(latitude) * System.Math.Cos(longitude);
                y += System.Math.Cos(latitude) * System.Math.Sin(longitude);
                z += System.Math.Sin(latitude);
            }

            var total = geoCoordinates.Count;

            x = x / total;
            y = y / total;
            z = z / total;

            // Atan2 keeps the correct quadrant, and latitude is taken against the length of the
            // x-y projection, so the mean vector does not need normalising first.
            var centralLongitude = System.Math.Atan2(y, x);
            var centralSquareRoot = System.Math.Sqrt(x * x + y * y);
            var centralLatitude = System.Math.Atan2(z, centralSquareRoot);

            return new GeoCoordinate(centralLatitude * 180 / System.Math.PI, centralLongitude * 180 / System.Math.PI);
        }

        /// <summary>
        /// Same centroid as the GeoCoordinateCroqui overload, working on LatLngMaps directly.
        /// Count() is evaluated apart from the loop, so a lazy sequence is enumerated more than
        /// once.
        /// </summary>
        public static LatLngMaps GetCentralGeoCoordinate(IEnumerable<LatLngMaps> latLng)
        {
            if (latLng.Count() == 1)
            {
                return latLng.Single();
            }

            double x = 0;
            double y = 0;
            double z = 0;

            foreach (LatLngMaps geoCoordinate in latLng)
            {
                var latitude = geoCoordinate.latitude * System.Math.PI / 180;
                var longitude = geoCoordinate.longitude * System.Math.PI / 180;

                x += System.Math.Cos(latitude) * System.Math.Cos(longitude);
                y += System.Math.Cos(latitude) * System.Math.Sin(longitude);
                z += System.Math.Sin(latitude);
            }

            var total = latLng.Count();

            x = x / total;
            y = y / total;
            z = z / total;

            var centralLongitude = System.Math.Atan2(y, x);
            var centralSquareRoot = System.Math.Sqrt(x * x + y * y);
            var centralLatitude = System.Math.Atan2(z, centralSquareRoot);

            return new LatLngMaps(centralLatitude * 180 / System.Math.PI, centralLongitude * 180 / System.Math.PI);
        }

        /// <summary>
        /// Draws one croqui on the passed layer and returns that same layer. Areas become filled
        /// polygons: the "OCORRENCIA" point type always gets its own fill colour and ignores
        /// corPolygono, other types use corPolygono or the default when it is null. Non-areas
        /// become polylines of width 3. Every vertex is then drawn as a point, the first in a
        /// distinct colour to mark the start.
        /// </summary>
        public static LayerPrimitives AddLayersPrimitives(LayerPrimitives layerPrimitives, List<GeoCoordinateCroqui> geo, bool croquiArea, string tipoPoint, string corPolygono)
        {
            if (croquiArea)
            {
                if (corPolygono == null)
                {
                    corPolygono = "#882980b9";
                }

                if (tipoPoint == "OCORRENCIA")
                {
                    layerPrimitives.AddPolygon(geo.ToArray(), SimpleColor.FromHex("#8827AE60").Value, 1, true);
                }
                else
                {
                    layerPrimitives.AddPolygon(geo.ToArray(), SimpleColor.FromHex(corPolygono).Value, 1, true);
                }
            }
            else
            {
                layerPrimitives.AddPolyline(geo.ToArray(), 3, SimpleColor.FromArgb(80, 77, 122, 113).Value);
            }

            var rota = geo;

            for (int index = 0; index < rota.Count; index++)
            {
                if (index == 0)
                {
                    //cor verde
                    layerPrimitives.AddPoint(rota[index], 2, SimpleColor.FromArgb(39, 174, 96).Value);
                }
                else
                {
                    layerPrimitives.AddPoint(rota[index], 2, SimpleColor.FromArgb(122, 113, 110).Value);
                }
            }

            return layerPrimitives;
        }

        /// <summary>
        /// Splits an ordered point list into polygons, opening a new group at each point flagged
        /// pontoInicio unless the current group is still empty. Flags [T, F, F, T, F] give groups
        /// of three and two points; a list without start flags gives one group, and an empty input
        /// an empty list. The last group is copied with every id set to its first point's id, while
        /// earlier groups keep each point's own idPropriedadePonto.
        /// </summary>
        public static List<List<PointCroqui>> ListPcs(List<CroquiPonto> listCroquiPonto)
        {
            var listGeoCoordinate = new List<PointCroqui>();

            var PC = new List<List<PointCroqui>>();

            for (var i = 0; i < listCroquiPonto.Count; i++)
            {
                if (listCroquiPonto[i].pontoInicio && listGeoCoordinate.Count > 0)
                {
                    PC.Add(listGeoCoordinate);
                    listGeoCoordinate = new List<PointCroqui>();
                }

                listGeoCoordinate.Add(new PointCroqui
                {
                    id = listCroquiPonto[i].idPropriedadePonto, 
                    idUnico = listCroquiPonto[i].idPropriedadePonto, 
                    latitude = listCroquiPonto[i].latitude, 
                    longitude = listCroquiPonto[i].longitude, 
                    altitude = listCroquiPonto[i].altitude, 
                    ordem = listCroquiPonto[i].ordem, 
                    pontoInicio = listCroquiPonto[i].pontoInicio, 
                    descricao = listCroquiPonto[i].descricao 
                });
            }

            if (listGeoCoordinate.Count > 0)
            {
                PC.Add(listGeoCoordinate.Select(s => new PointCroqui
                {
                    id = listGeoCoordinate.FirstOrDefault().id,
                    idUnico = s.idUnico,
                    latitude = s.latitude,
                    longitude = s.longitude,
                    altitude = s.altitude,
                    ordem = s.ordem,
                    pontoInicio = s.pontoInicio,
                    descricao = s.descricao
                }).ToList());
            }
            return PC;
        }


        /// <summary>
        /// Same grouping as ListPcs, with ids taken from idOcorrenciaIdentificadaPonto instead of
        /// idPropriedadePonto.
        /// </summary>
        public static List<List<PointCroqui>> ListPcsOcorrencia(List<CroquiPonto> listCroquiPonto)
        {
            var listGeoCoordinate = new List<PointCroqui>();

            var PC = new List<List<PointCroqui>>();

            for (var i = 0; i < listCroquiPonto.Count; i++)
            {
                if (listCroquiPonto[i].pontoInicio && listGeoCoordinate.Count > 0)
                {
                    PC.Add(listGeoCoordinate);
                    listGeoCoordinate = new List<PointCroqui>();
                }

                listGeoCoordinate.Add(new PointCroqui
                {
                    id = listCroquiPonto[i].idOcorrenciaIdentificadaPonto,
                    idUnico = listCroquiPonto[i].idOcorrenciaIdentificadaPonto,
                    latitude = listCroquiPonto[i].latitude,
                    longitude = listCroquiPonto[i].longitude,
                    altitude = listCroquiPonto[i].altitude,
                    ordem = listCroquiPonto[i].ordem,
                    pontoInicio = listCroquiPonto[i].pontoInicio,
                    descricao = listCroquiPonto[i].descricao
                });
            }

            if (listGeoCoordinate.Count > 0)
            {
                PC.Add(listGeoCoordinate.Select(s => new PointCroqui
                {
                    id = listGeoCoordinate.FirstOrDefault().id,
                    idUnico = s.idUnico,
                    latitude = s.latitude,
                    longitude = s.longitude,
                    altitude = s.altitude,
                    ordem = s.ordem,
                    pontoInicio = s.pontoInicio,
                    descricao = s.descricao
                }).ToList());
            }
            return PC;
        }

        /// <summary>
        /// Rebuilds the CroquiPonto list of one property polygon: the first group containing a
        /// point whose id equals idCroqui. The ids come from ListPcs, so idCroqui is compared with
        /// point ids. If no group matches, Select receives null and throws, with no catch here.
        /// </summary>
        public static List<CroquiPonto> ListPontosPorPropriedadeECroqui(long idPropriedade, long idCroqui)
        {
            var listCroquiPontoPorPropriedadeECroqui = ListCroquiPontoPorPropriedadeECroqui(idPropriedade);

            if (listCroquiPontoPorPropriedadeECroqui != null)
            {
                var filtrado = listCroquiPontoPorPropriedadeECroqui.Where(s => s.Where(s2 => s2.id == idCroqui).Count() > 0).FirstOrDefault();
                // Coordinates get dot decimals, a null altitude becomes empty, and the table names
                // are fixed to PROPRIEDADE and PROPRIEDADEPONTO so later saves target the property
                // tables.
                var listCroquiPto = filtrado.Select(s => new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idCroqui = idCroqui,
                    idPropriedadePonto = s.id,
                    idCroquiPontoUnico = s.idUnico,
                    latitude = s.latitude.Replace(",", "."),
                    longitude = s.longitude.Replace(",", "."),
                    altitude = (s.altitude ?? string.Empty).Replace(",", "."),
                    ordem = s.ordem,
                    descricao = s.descricao,
                    pontoInicio = s.pontoInicio,
                    tableCroqui = "PROPRIEDADE",
                    tableCroquiPonto = "PROPRIEDADEPONTO",
                }).ToList();

                return listCroquiPto;
            }
            return null;
        }

        public static List<List<PointCroqui>> ListCroquiPontoPorPropriedadeECroqui(long idPropriedade)
        {
            // Loads all area and route points of a property, copies the fields ListPcs needs,
            // reorders them and splits them into polygons; returns null when the repository
            // returns null.
            var pontoAreaGeoCoordinateList = croquiRep.findPontosAreaERotaPropriedade(idPropriedade);

            if (pontoAreaGeoCoordinateList != null)
            {
                var listaPontoAreaGeoCoodinateFormatted = pontoAreaGeoCoordinateList.Select(s => new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idPropriedadePonto = s.idPropriedadePonto,
                    pontoInicio = s.pontoInicio,
                    latitude = s.latitude,
                    longitude = s.longitude,
                    altitude = s.altitude ?? string.Empty,
                    descricao = s.descricao,
                    ordem = s.ordem,
                }).ToList();

                if (listaPontoAreaGeoCoodinateFormatted != null)
                {
                    // Negative ids come first in descending order, then non-negative ids in
                    // ascending order: ids [5, -2, 3, -1] become [-1, -2, 3, 5]. The same ordering
                    // is used for occurrences, PontosCroqui and forest plots, and the pontoInicio
                    // grouping that follows depends on this order.
                    var ordenadorePoligonoInvalido = listaPontoAreaGeoCoodinateFormatted.Where(s => s.idPropriedadePonto >= 0)
                        .OrderBy(s2 => s2.idPropriedadePonto).ToList() ?? new List<CroquiPonto>();

                    var ordenadorePoligonoValido = listaPontoAreaGeoCoodinateFormatted.Where(s => s.idPropriedadePonto < 0)
                        .OrderByDescending(s2 => s2.idPropriedadePonto).ToList() ?? new List<CroquiPonto>();

                    ordenadorePoligonoInvalido.InsertRange(0, ordenadorePoligonoValido.AsEnumerable());

                    return ListPcs(ordenadorePoligonoInvalido);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the points of one polygon of the current identified occurrence, the first group
        /// holding a point id equal to idCroqui; like the property version it throws when nothing
        /// matches, but it sets no table names.
        /// </summary>
        public static List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> ListCroquiPontoPorOcorrenciaECroqui(long idCroqui)
        {
            var listCroquiPontoPorOcorrenciaECroqui = ListCroquiPontoPorOcorrenciaECroqui();

            if (listCroquiPontoPorOcorrenciaECroqui != null)
            {
                var filtrado = listCroquiPontoPorOcorrenciaECroqui.Where(s => s.Where(s2 => s2.id == idCroqui).Count() > 0).FirstOrDefault();
                var listCroquiPto = filtrado.Select(s => new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idCroqui = idCroqui,
                    idPropriedadePonto = s.id,
                    idCroquiPontoUnico = s.idUnico,
                    latitude = s.latitude.Replace(",", "."),
                    longitude = s.longitude.Replace(",", "."),
                    altitude = (s.altitude ?? string.Empty).Replace(",", "."),
                    ordem = s.ordem,
                    descricao = s.descricao,
                    pontoInicio = s.pontoInicio
                }).ToList();

                return listCroquiPto;
            }

            return null;
        }

        public static List<List<PointCroqui>> ListCroquiPontoPorOcorrenciaECroqui()
        {
            // Reads the points of the occurrence held in
            // RegraOcorrenciaIdentificada.ocorrenciaIdentificada, so that object must be set
            // before the call; the points are then reordered with negative ids first and grouped
            // by ListPcsOcorrencia.
            var croquiPonto = croquiRep.findCroquiPonto("OCORRENCIAIDENTIFICADA", "OCORRENCIAIDENTIFICADAPONTO",
                RegraOcorrenciaIdentificada.ocorrenciaIdentificada.idOcorrenciaIdentificada.ToString(),
                " ORDER BY ORDEM, OCORRENCIAIDENTIFICADAPONTO.IDOCORRENCIAIDENTIFICADAPONTO").ToList();

            if (croquiPonto != null)
            {
                var listaCoordenadaGeoCoodinateFormatted = croquiPonto?.Select(s => new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idCroqui = s.idCroqui,
                    idCroquiPonto = s.idCroquiPonto,
                    pontoInicio = s.pontoInicio,
                    latitude = s.latitude,
                    longitude = s.longitude,
                    altitude = s.altitude ?? string.Empty,
                    descricao = s.descricao,
                    ordem = s.ordem,
                }).ToList();

                if (listaCoordenadaGeoCoodinateFormatted != null)
                {
                    var ordenadorePoligonoInvalido = listaCoordenadaGeoCoodinateFormatted.Where(s => s.idCroquiPonto >= 0)
                        .OrderBy(s2 => s2.idCroquiPonto).ToList() ?? new List<CroquiPonto>();

                    var ordenadorePoligonoValido = listaCoordenadaGeoCoodinateFormatted.Where(s => s.idCroquiPonto < 0)
                        .OrderByDescending(s2 => s2.idCroquiPonto).ToList() ?? new List<CroquiPonto>();

                    ordenadorePoligonoInvalido.InsertRange(0, ordenadorePoligonoValido.AsEnumerable());

                    return ListPcsOcorrencia(ordenadorePoligonoInvalido);
                }


            }
            return null;
        }

        /// <summary>
        /// Writes the trimmed text to all given points only when it differs from the first point's
        /// description (null counts as empty) and a property id is present; the update targets
        /// PROPRIEDADEPONTO by idCroquiPontoUnico. Every path except an empty list returns (true,
        /// ""), including those that write nothing. descricaoTxt must not be null, since it is
        /// trimmed before any check.
        /// </summary>
        public static Tuple SalvarDescricaoPontos(List<CroquiPonto> list, string descricaoTxt, long? idPropriedade)
        {
            if (list == null || list.Count == 0) return new Tuple(false, "Inclua pontos para salvar.");
            var croquiPonto = list.FirstOrDefault();

            var descricaoAtual = croquiPonto.descricao ?? string.Empty;
            if (descricaoAtual.Equals(descricaoTxt.Trim()) == false)
            {
                if (idPropriedade.HasValue == false)
                {
                    return new Tuple(true, string.Empty);
                }

                croquiRep.updateCroquiPontoDescricao(
                    "PROPRIEDADEPONTO",
                    descricaoTxt.Trim(),
                    list.Select(s => s.idCroquiPontoUnico).ToList());

                return new Tuple(true, string.Empty);
            }

            return new Tuple(true, string.Empty);
        }

        /// <summary>
        /// Returns a croqui's points as LatLngMaps polygons, choosing the source by tableCroqui:
        /// TALHAO reads planting-plan points, TALHAOFISICO reads forest plot points, and other
        /// tables read the property's grouped points when idPropriedade is given, else the croqui
        /// and optionally its sub-area point tables. Returns null when the source list is null or
        /// empty.
        /// </summary>
        public static List<List<LatLngMaps>> PontosCroqui(long idCroqui, long? idPropriedade, string tableCroqui, string tableCroquiPonto, string Pontos, bool incluirSubRegiao = true)
        {
            List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> list = null;

            if (tableCroqui == "TALHAO")
            {
                list = croquiRep.findCroquiPontoDoPlanoCultivo(idCroqui);
            }
            else if (tableCroqui == "TALHAOFISICO")
            {
                // The id is narrowed with Convert.ToInt32, which throws OverflowException for ids
                // outside the int range.
                list = GetPontosDoCroquiFlorestal(Convert.ToInt32(idCroqui));
                if (!string.IsNullOrEmpty(Pontos))
                {
                    // Pontos is a comma-separated id filter; "12, 15" keeps only points whose
                    // idCroquiPonto is 12 or 15, because each entry is trimmed before comparing.
                    var pontosLista = Pontos.Split(',');
                    list = list.Where(o => pontosLista.Any(p => p.Trim() == o.idCroquiPonto.ToString())).ToList();

                }
            }
            else
            {
                if (idPropriedade.HasValue == false)
                {

                    // Local helper applying the negative-first id ordering to a list; a null list
                    // yields an empty one.
                    Func<List<CroquiPonto>, List<CroquiPonto>> retorno = (lista) =>
                    {
                        var ordenadorePoligonoInvalido = lista?.Where(s => s.idCroquiPonto >= 0)
                            .OrderBy(s2 => s2.idCroquiPonto).ToList() ?? new List<CroquiPonto>();

                        var ordenadorePoligonoValido = lista?.Where(s => s.idCroquiPonto < 0)
                            .OrderByDescending(s2 => s2.idCroquiPonto).ToList() ?? new List<CroquiPonto>();

                        ordenadorePoligonoInvalido.InsertRange(0, ordenadorePoligonoValido.AsEnumerable());

                        return ordenadorePoligonoInvalido;
                    };

                    string orderByCroqui;
                    // Property and access croquis are ordered by ORDEM; other tables are ordered
                    // first by ZINDEX and NOMEAREA, grouping points by layer and area name.
                    if (tableCroqui == "PROPRIEDADE" || tableCroqui == "CROQUIACESSO")
                    {
                        orderByCroqui = " ORDER BY ORDEM, " + tableCroquiPonto + ".ID" + tableCroqui;
                    }
                    else
                    {
                        orderByCroqui = " ORDER BY ZINDEX, NOMEAREA, ORDEM, " + tableCroquiPonto + ".ID" + tableCroqui;
                    }
                    list = croquiRep.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui.ToString(), orderByCroqui);
                    // Main croqui points are tagged AREA, which ProcessaPontosCroqui copies into
                    // each LatLngMaps. retorno then sorts by idCroquiPonto, and because OrderBy is
                    // stable the SQL order only decides among equal ids.
                    list.ForEach(c => c.type = "AREA");
                    list = retorno(list);

                    if (incluirSubRegiao)
                    {
                        // Sub-area points are ordered on their own and appended after the main
                        // points, keeping their own type.
                        var listSubAreas = retorno(croquiRep.findCroquiSubAreaPonto(idCroqui.ToString()).ToList());
                        list.AddRange(listSubAreas);
                    }
                }
                else
                {
                    list = ListPontosPorPropriedadeECroqui(idPropriedade.Value, idCroqui);
                }
            }

            if (list == null)
            {
                return null;
            }

            return ProcessaPontosCroqui(list);
        }

        public static List<List<LatLngMaps>> PontosCroquiAplicacaoInsumo(string idsCroqui)
        {
            return ProcessaPontosCroqui(croquiRep.findCroquiInsumoPonto(idsCroqui));
        }

        /// <summary>
        /// Turns points into LatLngMaps polygons. With more than one pontoInicio point the list is
        /// split at each start, as in ListPcs; with zero or one, all points form a single polygon
        /// even if the first is not a start. Coordinates are parsed with the invariant culture, so
        /// they must use a dot decimal separator, and a value that cannot be parsed makes
        /// double.Parse throw.
        /// </summary>
        public static List<List<LatLngMaps>> ProcessaPontosCroqui(List<CroquiPonto> list)
        {
            if (list == null || list.Count == 0)
            {
                return null;
            }

            var listGeo = new List<LatLngMaps>();

            List<List<LatLngMaps>> PC = new List<List<LatLngMaps>>();

            if (list.Where(s => s.pontoInicio).Count() > 1)
            {
                for (var i = 0; i < list.Count; i++)
                {
                    if (list[i].pontoInicio && listGeo.Count > 0)
                    {
                        PC.Add(listGeo);
                        listGeo = new List<LatLngMaps>();
                    }

                    listGeo.Add(new LatLngMaps(double.Parse(list[i].latitude, CultureInfo.InvariantCulture),
                                            double.Parse(list[i].longitude, CultureInfo.InvariantCulture),
                                            list[i].pontoInicio,
                                            list[i].valor, list[i].type));
                }

                if (listGeo.Count > 0)
                {
                    PC.Add(listGeo);
                }
            }
            else
            {
                for (var i = 0; i < list.Count; i++)
                {
                    listGeo.Add(new LatLngMaps(double.Parse(list[i].latitude, CultureInfo.InvariantCulture),
                                            double.Parse(list[i].longitude, CultureInfo.InvariantCulture),
                                            list[i].pontoInicio, list[i].valor, list[i].type));
                }

                PC.Add(listGeo);
            }
            return PC;
        }

        public static double areaDoPoligono(double[] lats, double[] lons)
        {
            // Zips the arrays by index into LatLngMaps vertices; lons must be at least as long as
            // lats.
            List<LatLngMaps> ponorigem = new List<LatLngMaps>();
            for (int ct = 0; ct < lats.Length; ct++)
            {
                ponorigem.Add(new LatLngMaps(lats[ct], lons[ct]));
            }
            return areaDoPoligono(ponorigem);
        }

        public static double areaDoPoligono(List<LatLngMaps> poligono)
        {
            // The absolute value keeps the returned area non-negative whatever sign
            // ComputeSignedArea gives.
            return System.Math.Abs(com.pelnedex.crm.utils.SphericalUtil.ComputeSignedArea(poligono));
        }

        /// <summary>
        /// Splits a flat point list into Croqui objects with the same pontoInicio grouping as
        /// ListPcs; each Croqui takes idCroqui and descricao from its group's first point and holds
        /// the copied points. idCroquiPonto is filled from idPropriedadePonto, and an empty input
        /// returns an empty list.
        /// </summary>
        public static List<com.pelnedex.crm.domain.croqui.Croqui> ConverterEmCroqui(List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> listCroquiPonto)
        {
            var croquis = new List<com.pelnedex.crm.domain.croqui.Croqui>();

            var croquiPontos = new List<com.pelnedex.crm.domain.croquiponto.CroquiPonto>();

            var pC = new List<List<com.pelnedex.crm.domain.croquiponto.CroquiPonto>>();

            for (var i = 0; i < listCroquiPonto.Count; i++)
            {
                if (listCroquiPonto[i].pontoInicio && croquiPontos.Count > 0)
                {
                    pC.Add(croquiPontos);
                    croquiPontos = new List<com.pelnedex.crm.domain.croquiponto.CroquiPonto>();
                }

                croquiPontos.Add(new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idPropriedadePonto = listCroquiPonto[i].idPropriedadePonto,
                    idCroquiPonto = listCroquiPonto[i].idPropriedadePonto,
                    idCroqui = listCroquiPonto[i].idCroqui,
                    latitude = listCroquiPonto[i].latitude,
                    longitude = listCroquiPonto[i].longitude,
                    altitude = listCroquiPonto[i].altitude,
                    ordem = listCroquiPonto[i].ordem,
                    pontoInicio = listCroquiPonto[i].pontoInicio,
                    descricao = listCroquiPonto[i].descricao
                });
            }

            if (croquiPontos.Count > 0)
            {
                pC.Add(croquiPontos.Select(s => new com.pelnedex.crm.domain.croquiponto.CroquiPonto
                {
                    idPropriedadePonto = s.idPropriedadePonto,
                    idCroquiPonto = s.idCroquiPonto,
                    idCroqui = s.idCroqui,
                    latitude = s.latitude,
                    longitude = s.longitude,
                    altitude = s.altitude,
                    ordem = s.ordem,
                    pontoInicio = s.pontoInicio,
                    descricao = s.descricao
                }).ToList());
            }

            foreach (var p in pC)
            {
                var croquiPonto = p.FirstOrDefault();

                croquis.Add(new com.pelnedex.crm.domain.croqui.Croqui()
                {
                    idCroqui = croquiPonto.idCroqui,
                    descricao = croquiPonto.descricao,
                    listCroquiPonto = p
                });
            }
            return croquis;
        }

        /// <summary>
        /// Loads forest plot points, applies the negative-first id ordering and maps them to
        /// CroquiPonto: the plot point id fills idCroquiPonto, idPropriedadePonto and
        /// idCroquiPontoUnico, PontoInicio equal to 1 becomes true, coordinates get dot decimals,
        /// and the table names are set to the TALHAOFISICO tables.
        /// </summary>
        private static List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> GetPontosDoCroquiFlorestal(long IDTalhaoFisico)
        {
            List<com.pelnedex.crm.domain.croquiponto.CroquiPonto> result = new List<com.pelnedex.crm.domain.croquiponto.CroquiPonto>();

            var ListTalhaoFisicoCroquiPonto = TipoDeEspecieFlorestalFaixaEtariaEspecieRepository.Instance.GetPontosTalhaoFisico(IDTalhaoFisico);
            var list = ListTalhaoFisicoCroquiPonto.Where(s => s.IDTalhaoFisicoCroquiPonto >= 0).OrderBy(s2 => s2.IDTalhaoFisicoCroquiPonto).ToList();
            var lsitDesc = ListTalhaoFisicoCroquiPonto.Where(s => s.IDTalhaoFisicoCroquiPonto < 0).OrderByDescending(s2 => s2.IDTalhaoFisicoCroquiPonto).ToList();
            list.InsertRange(0, lsitDesc.AsEnumerable());


            foreach (var pt in list)
            {
                result.Add(new com.pelnedex.crm.domain.croquiponto.CroquiPonto()
                {
                    idCroqui = pt.IDTalhaoFisico,
                    idCroquiPonto = pt.IDTalhaoFisicoCroquiPonto,
                    idPropriedadePonto = pt.IDTalhaoFisicoCroquiPonto,
                    idCroquiPontoUnico = pt.IDTalhaoFisicoCroquiPonto,
                    latitude = pt.Latitude.Replace(",", "."),
                    longitude = pt.Longitude.Replace(",", "."),
                    altitude = (pt.Altitude ?? string.Empty).Replace(",", "."),
                    ordem = pt.Ordem,
                    descricao = pt.Descricao,
                    pontoInicio = pt.PontoInicio == 1,
                    tableCroqui = "TALHAOFISICO",
                    tableCroquiPonto = "TALHAOFISICOCROQUIPONTO"
                });
            }

            return result;
        }
    }
}
