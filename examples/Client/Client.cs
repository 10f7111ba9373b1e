// Does the COM client's part: mono Client.exe HOST PORT, then one call a line on standard input,
// a member's name and its arguments as words; the trailing words make the object[] argument.
using System;
using System.Linq;
using KNmRprubBD;

class Client
{
    static void Main(string[] args)
    {
        // args[0] is the host and args[1] the port; with fewer than two arguments this throws
        // IndexOutOfRangeException before the loop starts, so nothing is read.
        var server = new KNmRprub();
        server.Set_Appserver(args[0], args[1]);
        string line;
        // ReadLine returns null only at end of input, so the loop, and then the Dispose call,
        // depend on standard input being closed.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries stops repeated or leading spaces from making empty words, so a
            // blank or all-space line gives zero words and is skipped.
            var w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            // Gives the words from index from onward as an object[] of strings, or an empty array
            // when none remain: "AS_Execute clientes borrar a b" gives Rest(3) = {"a", "b"}.
            object[] Rest(int from) => w.Skip(from).ToArray<object>();
            // With no trailing words this sends DBNull.Value instead of an empty array: a bare
            // "Generic" line passes DBNull, which the tests expect to reach the server as one
            // empty item.
            object RestOrNull(int from) => w.Length > from ? Rest(from) : (object)DBNull.Value;
            // owner is reset to null on every line, so OwnerData never carries over from one call
            // to the next.
            object output, owner = null, data;
            int count;
            string error;
            // A line with too few words makes w[n] throw IndexOutOfRangeException, and a
            // non-numeric count makes int.Parse throw FormatException; both are caught below, so
            // the loop goes on to the next line.
            try
            {
                // A name that matches no case prints nothing.
                switch (w[0])
                {
                    case "ProgramLogin":
                        Show("result", server.ProgramLogin(Rest(1), out output, out error));
                        Show("p_data_out", output);
                        Show("p_txtError", error);
                        break;
                    case "Generic":
                        Show("result", server.Generic(RestOrNull(1), out output));
                        Show("pDataOUT", output);
                        break;
                    case "BuscarFechaServidor":
                        Show("result", server.BuscarFechaServidor());
                        break;
                    case "ActualizarSalidas":
                        // Only the first argument word is used; any further words are ignored.
                        server.ActualizarSalidas(w[1]);
                        Show("done", w[0]);
                        break;
                    case "BuscarPathProgramaArreglo":
                        // Words 1 to 3 fill the three string parameters and words from 4 on make
                        // the program array, so "BuscarPathProgramaArreglo modo ADM ana P01 P02"
                        // sends {"P01", "P02"} with "modo" as the parameters.
                        server.BuscarPathProgramaArreglo(Rest(4), w[1], w[2], w[3], out output);
                        Show("pDataOUT", output);
                        break;
                    case "GenerarRMT":
                        Show("result", server.GenerarRMT(Rest(1)));
                        break;
                    case "AsignaEmpresa":
                        server.AsignaEmpresa(Rest(1));
                        Show("done", w[0]);
                        break;
                    case "EjecutarSQL":
                        Show("result", server.EjecutarSQL(Rest(1), out output, out error));
                        Show("pDataOUT", output);
                        Show("pStError", error);
                        break;
                    case "AS_GetProviderNames":
                        Show("result", server.AS_GetProviderNames());
                        break;
                    case "AS_GetParams":
                        Show("result", server.AS_GetParams(w[1], ref owner));
                        Show("OwnerData", owner);
                        break;
                    case "AS_GetRecords":
                        // Input order is provider, count, options, command text, then the
                        // parameter words from index 5, or DBNull when there are none.
                        data = RestOrNull(5);
                        Show("result", server.AS_GetRecords(w[1], int.Parse(w[2]), out count, int.Parse(w[3]), w[4], ref data, ref owner));
                        Show("RecsOut", count);
                        Show("Params", data);
                        Show("OwnerData", owner);
                        break;
                    case "AS_RowRequest":
                        // The line gives provider, request type, then row, so the call passes w[3]
                        // before w[2]: "AS_RowRequest clientes 2 fila" sends the row "fila" with
                        // request type 2.
                        Show("result", server.AS_RowRequest(w[1], w[3], int.Parse(w[2]), ref owner));
                        Show("OwnerData", owner);
                        break;
                    case "AS_DataRequest":
                        Show("result", server.AS_DataRequest(w[1], RestOrNull(2)));
                        break;
                    case "AS_ApplyUpdates":
                        // Words are provider, then max errors, then the delta items from index 3.
                        Show("result", server.AS_ApplyUpdates(w[1], Rest(3), int.Parse(w[2]), out count, ref owner));
                        Show("ErrorCount", count);
                        Show("OwnerData", owner);
                        break;
                    case "AS_Execute":
                        data = Rest(3);
                        server.AS_Execute(w[1], w[2], ref data, ref owner);
                        Show("Params", data);
                        Show("OwnerData", owner);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Prints the exception's type name and message, which lets a failed call be told
                // apart from a result line without ending the loop.
                Show(ex.GetType().Name, ex.Message);
            }
        }
        server.Dispose();
    }

    static void Show(string name, object value)
    {
        // An array prints one indexed line per item, so {"a", "b"} shows as "pDataOUT[0]: a" and
        // "pDataOUT[1]: b"; any other value, including null, prints on one line, and a nested
        // array item prints as its type name.
        var items = value as object[];
        if (items == null) Console.WriteLine(name + ": " + value);
        else for (int i = 0; i < items.Length; i++) Console.WriteLine(name + "[" + i + "]: " + items[i]);
    }
}
