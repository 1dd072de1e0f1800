using QuadaRix;
using Xunit;

namespace QuadaRix.Tests
{
    [Collection("Datenbank")]
    public class StartTests
    {
        private readonly DatenbankFixture fixture;

        public StartTests(DatenbankFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Datenbank_steht_nach_dem_Update_auf_V6()
        {
            Assert.Equal("DB_V6", new ClassBerechtigung().getDB_Version());
        }
    }
}
