// Stand-in for the PrisaVia portal's admin web API (/admin/...), which is not part of this
// repository. It keeps its data in memory, seeded from seed.json, and answers every call in the
// CgpResponse form: a code ending in 000 on success, 001 on failure, Record the JSON of the models.
// Its sign-in accepts only the account in appsettings.json.
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
builder.Services.AddCors();
var app = builder.Build();
app.UseCors(policy => policy.WithOrigins(app.Configuration["AppUrl"]).AllowAnyHeader().AllowAnyMethod());

var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "seed.json")));
Sbc Board(string deviceId) => data.Sbcs.FirstOrDefault(b => b.DeviceId == deviceId);
Sunbed WithBoard(Sunbed sunbed) => sunbed with { SbcDeviceId = data.Sbcs.FirstOrDefault(b => b.SunbedId == sunbed.Id)?.DeviceId };

app.MapPost("/admin/login", (Login login) =>
{
    var account = app.Configuration.GetSection("Account");
    return login.Email == account["Email"] && login.Password == account["Password"]
        ? Answer("LR000", new { Id = 1, Email = account["Email"], Name = account["Name"] })
        : Answer("LR001");
});

app.MapGet("/admin/suncenters", () => Answer("SCR000", data.Suncenters));
app.MapGet("/admin/companies", () => Answer("CR000", data.Companies));

app.MapGet("/admin/sunbeds/{sunCenterId:int}", (int sunCenterId, bool includeNotMapped) =>
    Answer("SBR000", data.Sunbeds.Where(s => s.SunCenterId == sunCenterId).Select(WithBoard).Where(s => includeNotMapped || s.SbcDeviceId != null)));

app.MapGet("/admin/sbcs/notconnected", () => Answer("SBCR000", data.Sbcs.Where(b => b.SunbedId == null)));
app.MapGet("/admin/sbcs/suncenter/{sunCenterId:int}", (int sunCenterId) => Answer("SBCR000", data.Sbcs.Where(b => b.SunCenterId == sunCenterId)));
app.MapGet("/admin/sbcs/{deviceId}/sunbed", (string deviceId) =>
{
    var sunbed = data.Sunbeds.FirstOrDefault(s => s.Id == Board(deviceId)?.SunbedId);
    return sunbed == null ? Answer("SBCR001") : Answer("SBCR000", WithBoard(sunbed));
});
app.MapPost("/admin/sbcs/reboot", (BoardCommand command) =>
{
    var board = Board(command.DeviceId);
    if (board == null) return Answer("SBCR001");
    board.RebootRequested = true;
    return Answer("SBCR000");
});
app.MapPost("/admin/sbcs/mapping", (BoardCommand command) =>
{
    var board = Board(command.DeviceId);
    var sunbed = data.Sunbeds.FirstOrDefault(s => s.Id == command.SunBedId);
    if (board == null || board.SunbedId != null || sunbed == null || data.Sbcs.Any(b => b.SunbedId == sunbed.Id)) return Answer("SBCR001");
    board.SunbedId = sunbed.Id;
    board.SunCenterId = sunbed.SunCenterId;
    return Answer("SBCR000");
});
app.MapPost("/admin/sbcs/mappingremove", (BoardCommand command) =>
{
    var board = Board(command.DeviceId);
    if (board?.SunbedId == null) return Answer("SBCR001");
    board.SunbedId = null;
    return Answer("SBCR000");
});

app.MapGet("/admin/sbcvms/notconnected", () =>
    Answer("SVR000", data.SbcVms.Where(d => !data.VendingMachines.Any(v => v.Sbcvmdeviceid == d)).Select(d => new { DeviceId = d })));
app.MapGet("/admin/vendingmachines/{sunCenterId:int}", (int sunCenterId) => Answer("SVR000", data.VendingMachines.Where(v => v.SunCenterId == sunCenterId)));
app.MapPost("/admin/vendingmachines", (VmCommand command) =>
{
    if (!data.Suncenters.Any(s => s.Id == command.SunCenterId)) return Answer("SVR001");
    int id = data.VendingMachines.Select(v => v.Id).DefaultIfEmpty().Max() + 1;
    data.VendingMachines.Add(new VendingMachine { Id = id, Name = $"Vending machine {id}", SunCenterId = command.SunCenterId, Status = "NEW" });
    return Answer("SVR000");
});
app.MapPut("/admin/sbcvms", (VmCommand command) =>
{
    var linked = data.VendingMachines.FirstOrDefault(v => v.Sbcvmdeviceid == command.DeviceId);
    var vendingMachine = data.VendingMachines.FirstOrDefault(v => v.Id == command.VendingMachineId);
    if (!data.SbcVms.Contains(command.DeviceId)) return Answer("SVR001");
    if (command.VendingMachineId == -1)
    {
        if (linked == null) return Answer("SVR001");
        linked.Sbcvmdeviceid = null;
        return Answer("SVR000");
    }
    if (linked != null || vendingMachine == null) return Answer("SVR001");
    vendingMachine.Sbcvmdeviceid = command.DeviceId;
    return Answer("SVR000");
});

app.MapGet("/admin/sbcfirmwares", () => Answer("FWR000", data.Firmwares));
app.MapPut("/admin/sbcfirmwares", (Firmware firmware) =>
{
    int index = data.Firmwares.FindIndex(f => f.Id == firmware.Id);
    if (index < 0) return Answer("FWR001");
    data.Firmwares[index] = firmware;
    return Answer("FWR000");
});
app.MapPost("/admin/sbcfirmwares", (Firmware firmware) =>
{
    data.Firmwares.Add(firmware with { Id = data.Firmwares.Select(f => f.Id).DefaultIfEmpty().Max() + 1 });
    return Answer("FWR000");
});
app.MapPut("/admin/sbcs/firmware", (BoardCommand command) =>
{
    var board = Board(command.DeviceId);
    if (board == null || !data.Firmwares.Any(f => f.Id == command.FirmwareId)) return Answer("FWR001");
    board.FirmwareId = command.FirmwareId;
    board.RebootRequested |= command.SendRebootCommand;
    return Answer("FWR000");
});
app.MapPut("/admin/sbcs/reload", (BoardCommand command) =>
{
    var board = Board(command.DeviceId);
    if (board == null) return Answer("FWR001");
    board.Reload = true;
    board.RebootRequested |= command.SendRebootCommand;
    return Answer("FWR000");
});

app.MapGet("/admin/itemtypesvm", () => Answer("VMR000", new { data.ItemTypes }));
app.MapGet("/admin/itemtypeslotsvm/{rowcolumn}", (string rowcolumn) => Answer("VMR000", data.Slots.Where(s => s.RowColumn == rowcolumn)));
app.MapPost("/admin/itemtypeslotsvm", (Slot slot) =>
{
    if (!data.ItemTypes.ContainsKey(slot.ItemTypeId) || data.Slots.Contains(slot)) return Answer("VMR001");
    data.Slots.Add(slot);
    return Answer("VMR000");
});
app.MapGet("/admin/itemtypeslotsvmremove/{rowcolumn}/{itemTypeId:int}", (string rowcolumn, int itemTypeId) =>
    data.Slots.Remove(new Slot(rowcolumn, itemTypeId)) ? Answer("VMR000") : Answer("VMR001"));

app.Run();

static object Answer(string code, object record = null) => new { code, record = JsonSerializer.Serialize(record) };

class Data
{
    public List<Suncenter> Suncenters { get; set; }
    public List<Company> Companies { get; set; }
    public List<Sunbed> Sunbeds { get; set; }
    public List<Sbc> Sbcs { get; set; }
    public List<VendingMachine> VendingMachines { get; set; }
    public List<string> SbcVms { get; set; }
    public List<Firmware> Firmwares { get; set; }
    public Dictionary<int, string> ItemTypes { get; set; }
    public List<Slot> Slots { get; set; }
}

record Suncenter(int Id, string Name);
record Company(string Name, string CompanyStatus);
record Sunbed(int Id, string Name, int RoomNumber, string SunBedTypeName, int SunCenterId, string SbcDeviceId);
record Firmware(int Id, string VersionString, string Description, string FileName);
record Slot(string RowColumn, int ItemTypeId);
record Login(string Email, string Password);
record BoardCommand(string DeviceId, int SunBedId, int FirmwareId, bool SendRebootCommand);
record VmCommand(int SunCenterId, int VendingMachineId, string DeviceId);

class Sbc
{
    public string DeviceId { get; set; }
    public int? SunCenterId { get; set; }
    public int? SunbedId { get; set; }
    public int? FirmwareId { get; set; }
    public bool Reload { get; set; }
    public bool RebootRequested { get; set; }
}

class VendingMachine
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int SunCenterId { get; set; }
    public string Sbcvmdeviceid { get; set; }
    public string Status { get; set; }
}
