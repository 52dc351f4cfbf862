using System;
using System.Linq;
using System.Threading.Tasks;
using Dravidor.Cooperative.Business;
using Xunit;

namespace Dravidor.Cooperative.Tests.Business
{
    [Collection(DatabaseCollection.Name)]
    public class ProjectTests
    {
        readonly TestDatabase m_db;

        public ProjectTests(TestDatabase db)
        {
            m_db = db;
        }

        [Fact]
        public async Task ProjectsJobsAndTheDrawingsOfAJobList()
        {
            Guid projectId = Guid.NewGuid(), jobId = Guid.NewGuid(), otherJobId = Guid.NewGuid();
            string number = TestDatabase.Unique("P");
            m_db.Execute("insert into project (id, number, name, internal_name, folder_path) values (@id, @number, 'Bridge', 'BR', '/tmp/bridge')",
                "@id", projectId, "@number", number);
            m_db.Execute("insert into job (id, project_id, number, name) values (@job, @project, 'J1', 'Deck'), (@other, @project, 'J2', 'Piers')",
                "@job", jobId, "@other", otherJobId, "@project", projectId);
            m_db.Execute("insert into drawing (id, job_id, number) values (@a, @job, 'D-10'), (@b, @job, 'D-2'), (@c, @job, 'd-3'), (@d, @other, 'X-1')",
                "@a", Guid.NewGuid(), "@b", Guid.NewGuid(), "@c", Guid.NewGuid(), "@d", Guid.NewGuid(), "@job", jobId, "@other", otherJobId);

            CoProjectInfo project = (await CoProjectList.GetListAsync()).GetCoProjectInfo(projectId);
            Assert.Equal(new[] { number, "Bridge", "BR" }, new[] { project.Number, project.Name, project.InternalName });
            Assert.Equal("/tmp/bridge", (await CoProjectInfo.GetCoProjectInfoAsync(projectId)).FolderPath);
            Assert.Equal(number + " Bridge", project.ToString());
            Assert.Null(CoProjectList.GetList(false).GetCoProjectInfo(Guid.NewGuid()));

            JobList jobs = JobList.GetList();
            Assert.Equal(new[] { "J1", "J2" }, jobs.Where(j => j.ProjectId == projectId).Select(j => j.Number));
            Assert.Equal("Deck", jobs.GetJobInfo(jobId).Name);

            CoDrawingList drawings = await CoDrawingList.GetListByJobAsync(jobId);
            Assert.Equal(new[] { "D-2", "d-3", "D-10" }, drawings.Select(d => d.Number.Value));
            Assert.True(drawings[2].Number.CompareTo(drawings[0].Number) > 0);
        }
    }
}
