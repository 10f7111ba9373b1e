using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmRprubBD;
using Xunit;

/// <summary>Each test runs KNmRprub against its own stand-in server on a free loopback port.</summary>
public class KNmRprubTests : IDisposable
{
    const string NoSession = "No session is open: log in first";
    /// <summary>
    /// Expected as the tail of the message, after two spaces, when a non-login call finds nothing
    /// listening.
    /// </summary>
    const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
    readonly int port = FreePort();
    ServiceHost host;

    public KNmRprubTests() { host = AppServer.Server.Open(port); }

    public void Dispose() { host.Abort(); }

    /// <summary>
    /// Binding to port 0 lets the OS choose a free loopback port; stopping the listener releases it
    /// so the host can bind it.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    KNmRprub Connect()
    {
        var client = new KNmRprub();
        client.Set_Appserver("localhost", port.ToString());
        return client;
    }

    KNmRprub Login(string user = "ana")
    {
        var client = Connect();
        // The discards ignore the login data; asserting 0 makes a refused login fail here, before
        // the test's own checks run.
        Assert.Equal(0, client.ProgramLogin(new object[] { user }, out _, out _));
        return client;
    }

    /// <summary>
    /// The new host creates fresh per-session instances, so the server no longer knows the user,
    /// and the client's existing channel is broken.
    /// </summary>
    void Restart()
    {
        host.Abort();
        host = AppServer.Server.Open(port);
    }

    [Fact]
    public void Connect_ReachesTheServer_AndFailsWhenNothingListens()
    {
        // A client that never logged in reaches the server and gets the NoSession fault, which
        // shows that Set_Appserver connected.
        Assert.Equal(NoSession, Assert.Throws<COMException>(() => Connect().BuscarFechaServidor()).Message);
        // Nothing listens on a fresh FreePort port, so Set_Appserver itself is expected to throw.
        Assert.ThrowsAny<SocketException>(() => new KNmRprub().Set_Appserver("localhost", FreePort().ToString()));
    }

    [Fact]
    public void ProgramLogin_ReturnsTheServiceAnswer_AndRefusesAnEmptyUser()
    {
        var client = Connect();
        Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out _, out var error));
        Assert.Equal("A user is needed to log in", error);
        Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out var data, out error));
        Assert.Equal("ana", ((object[])data)[0]);
        Assert.IsType<DateTime>(((object[])data)[1]);
    }

    [Fact]
    public void ProviderReads_ForwardTheirArguments()
    {
        var client = Login();
        object param = new object[] { "a", "b" }, owner = null;
        Assert.Equal(new object[] { "clientes", "select", "a", "b" }, client.AS_GetRecords("clientes", -1, out var recs, 0, "select", ref param, ref owner));
        Assert.Equal(2, recs);
        Assert.Equal(new object[] { "pedidos" }, client.AS_GetParams("pedidos", ref owner));
        Assert.Equal(new object[] { "fila", 2 }, client.AS_RowRequest("clientes", "fila", 2, ref owner));
        Assert.Equal(new object[] { "x" }, client.AS_DataRequest("clientes", new object[] { "x" }));
        Assert.Equal(new object[] { "" }, client.AS_DataRequest("clientes", DBNull.Value));
        // Names accumulate in first-use order with no duplicates: clientes from the first call,
        // then pedidos; later clientes calls add nothing.
        Assert.Equal("clientes,pedidos", client.AS_GetProviderNames());
    }

    [Fact]
    public void AS_GetRecords_SendsAnyNonArrayParamsAsOneItem_AndHandsParamsBackEmpty()
    {
        var client = Login();
        object param = DBNull.Value, owner = null;
        // A DBNull parameter arrives as one empty item and the null command text as "", which
        // gives {"p", "", ""}; afterwards param reads "", whatever was sent.
        Assert.Equal(new object[] { "p", "", "" }, client.AS_GetRecords("p", -1, out var recs, 0, null, ref param, ref owner));
        Assert.Equal(1, recs);
        Assert.Equal("", param);
        param = 7;
        Assert.Equal(new object[] { "p", "q", 7 }, client.AS_GetRecords("p", -1, out recs, 0, "q", ref param, ref owner));
        Assert.Equal("", param);
    }

    [Fact]
    public void AS_ApplyUpdates_ReturnsDBNullForANullResult()
    {
        object owner = null;
        Assert.Same(DBNull.Value, Login().AS_ApplyUpdates("clientes", new object[] { "d" }, 5, out var errors, ref owner));
        Assert.Equal(0, errors);
    }

    [Fact]
    public void AS_Execute_ReturnsTheServiceOwnerData()
    {
        object param = new object[] { "p" }, owner = null;
        Login().AS_Execute("clientes", "borrar", ref param, ref owner);
        Assert.Equal("borrar", owner);
    }

    [Fact]
    public void Generic_ReturnsTheServiceAnswer_AndSendsDBNullAsOneEmptyItem()
    {
        var client = Login();
        Assert.Equal(2, client.Generic(new object[] { "a", "b" }, out var data));
        Assert.Equal(new object[] { "a", "b" }, data);
        Assert.Equal(1, client.Generic(DBNull.Value, out data));
        Assert.Equal(new object[] { "" }, data);
    }

    [Fact]
    public void BuscarFechaServidor_ReturnsTheServerClock()
    {
        // The two-minute window allows for run time between the server's clock and this one.
        Assert.InRange(Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
    }

    [Fact]
    public void ActualizarSalidas_ReachesTheServerWithTheProgramAndUser()
    {
        var client = Login();
        var output = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { client.ActualizarSalidas("P01"); }
        finally { Console.SetOut(output); }
        Assert.Contains("ActualizarSalidas P01 ana", printed.ToString());
    }

    [Fact]
    public void BuscarPathProgramaArreglo_ReturnsOnePathAProgram()
    {
        var client = Login();
        client.AsignaEmpresa(new object[] { "ACME" });
        client.BuscarPathProgramaArreglo(new object[] { "P01", "P02" }, "modo", "ADM", "ana", out var paths);
        Assert.Equal(new object[] { "ACME/P01/modo", "ACME/P02/modo" }, paths);
    }

    [Fact]
    public void GenerarRMT_ReturnsTheServiceCount()
    {
        Assert.Equal(3, Login().GenerarRMT(new object[] { "a", "b", "c" }));
    }

    [Fact]
    public void AsignaEmpresa_SetsTheSessionCompany()
    {
        var client = Login();
        client.AsignaEmpresa(new object[] { "ACME" });
        client.AsignaEmpresa(new object[] { "BETA" });
        client.BuscarPathProgramaArreglo(new object[] { "P01" }, "m", "ADM", "ana", out var paths);
        Assert.Equal(new object[] { "BETA/P01/m" }, paths);
    }

    [Fact]
    public void EjecutarSQL_ReturnsTheCountAndTheErrors()
    {
        // The count is all statements, and only blank ones are reported, numbered from 1, so index
        // 1 gives "Statement 2 is empty".
        Assert.Equal(2, Login().EjecutarSQL(new object[] { "update a", "" }, out var errors, out var error));
        Assert.Equal(new object[] { "Statement 2 is empty" }, errors);
        Assert.Equal("Statement 2 is empty", error);
    }

    [Fact]
    public void BrokenChannel_AS_GetRecordsAndEjecutarSQL_ReconnectLogInAgainAndRetry()
    {
        var client = Login();
        // The restart kills both the channel and the session, so this call only succeeds if the
        // client reconnects, logs in again and retries.
        Restart();
        object param = new object[] { "a" }, owner = null;
        Assert.Equal(new object[] { "p", "q", "a" }, client.AS_GetRecords("p", -1, out _, 0, "q", ref param, ref owner));
        Restart();
        Assert.Equal(1, client.EjecutarSQL(new object[] { "update a" }, out _, out _));
    }

    [Fact]
    public void BrokenChannel_RefusedReloginThrowsTheServiceText()
    {
        var client = Login();
        // The test expects the retry to resend the latest login data, here the refused empty user,
        // and to surface the service's refusal as the exception text.
        Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out _, out _));
        Restart();
        object param = DBNull.Value, owner = null;
        Assert.Equal("A user is needed to log in",
            Assert.Throws<COMException>(() => client.AS_GetRecords("p", -1, out _, 0, "q", ref param, ref owner)).Message);
    }

    [Fact]
    public void BrokenChannel_ProgramLoginReturnsZeroWithTheErrorText_AndOthersThrowTheirFormat()
    {
        KNmRprub client = Login(), other = Login();
        // The host is not reopened, so every call finds nothing listening.
        host.Abort();
        Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out var data, out var error));
        // With no server, ProgramLogin is expected to return 0 with 0 as its data and the failure
        // described in error instead of throwing.
        Assert.Equal(0, data);
        Assert.NotEmpty(error);
        Assert.EndsWith("  " + Inactivity, Assert.Throws<COMException>(() => other.GenerarRMT(new object[0])).Message);
    }

    [Fact]
    public void Errors_FaultsKeepTheServiceText_OtherErrorsTheMemberFormat()
    {
        var client = Connect();
        Assert.Equal(NoSession, Assert.Throws<COMException>(() => client.AS_GetProviderNames()).Message);
        Assert.Equal(NoSession, Assert.Throws<COMException>(() => client.Generic(new object[0], out _)).Message);
        // A string where an array is needed is expected to fail with the exception type name, two
        // spaces and then the rest of the message.
        Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => client.GenerarRMT("x")).Message);
        Assert.DoesNotMatch("^System", Assert.Throws<COMException>(() => client.ProgramLogin("x", out _, out _)).Message);
        // Unlike the members above, AS_DataRequest is expected to let the cast exception out
        // unwrapped.
        Assert.Throws<InvalidCastException>(() => client.AS_DataRequest("p", "x"));
    }

    [Fact]
    public void Dispose_ClosesTheChannel()
    {
        var client = Login();
        client.Dispose();
        // After Dispose the channel is closed, so even a call that needs no session is expected to
        // fail.
        Assert.Throws<COMException>(() => client.BuscarFechaServidor());
    }
}
