// Stand-in for the real application server, which is not rebuilt: it hosts the contract of
// src/ServiceReference/IKNmRprubWCF.cs, one instance a session, and makes every answer from the
// call's inputs and the session's login. Run: mono AppServer.exe PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KactusDiscovery;
using KNmRprubBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Server : IKNmRprubWCF
    {
        string user;
        object company;
        readonly List<string> providers = new List<string>();

        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]));
            Console.WriteLine("Listening on net.tcp://localhost:" + args[0] + "/IKNmRprubWCF");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public static ServiceHost Open(int port)
        {
            var host = new ServiceHost(typeof(Server), new Uri("net.tcp://localhost:" + port));
            KnownTypesBehavior.Apply(host.AddServiceEndpoint(typeof(IKNmRprubWCF), new NetTcpBinding(SecurityMode.None), "IKNmRprubWCF"));
            host.Open();
            return host;
        }

        /// <summary>Prints the call; a call other than the login needs an open session.</summary>
        void Call(string operation, params object[] inputs)
        {
            Console.WriteLine(operation + " " + string.Join(" ", inputs.Select(Text)));
            if (user == null && operation != "ProgramLogin")
                throw new FaultException("No session is open: log in first");
        }

        static string Text(object value)
        {
            var items = value as object[];
            return items == null ? "" + value : "[" + string.Join(", ", items.Select(Text)) + "]";
        }

        void Provider(string name)
        {
            if (!providers.Contains(name)) providers.Add(name);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", pDataIN);
            pDataOUT = null;
            pStError = "";
            var name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(name))
            {
                pStError = "A user is needed to log in";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user, DateTime.Now };
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = pDataIN[0];
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg, user);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(program => (object)(company + "/" + program + "/" + pStParams)).ToArray();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            pDataOUT = Enumerable.Range(0, pDataIN.Length).Where(i => string.IsNullOrWhiteSpace("" + pDataIN[i]))
                .Select(i => (object)("Statement " + (i + 1) + " is empty")).ToArray();
            pStError = string.Join("; ", pDataOUT);
            return pDataIN.Length;
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            return string.Join(",", providers);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            Provider(ProviderName);
            RecsOut = Params.Length;
            return new object[] { ProviderName, CommandText }.Concat(Params).ToArray();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            Provider(ProviderName);
            return new object[] { ProviderName };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            Provider(ProviderName);
            return new object[] { Row, RequestType };
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            Provider(ProviderName);
            return Data;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            Provider(ProviderName);
            OwnerData = CommandText;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            Provider(ProviderName);
            ErrorCount = 0;
            return null;
        }
    }
}
