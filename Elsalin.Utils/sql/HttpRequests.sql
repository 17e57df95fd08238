-- The table RequestCatcherHttpModule writes each request into (connection string HttpRequestCatcherDB).
CREATE TABLE [HttpRequests](
	[ID] [int] IDENTITY(1,1) NOT NULL PRIMARY KEY,
	[Ip] [varchar](50) NULL,
	[HttpString] [nvarchar](max) NULL,
	[CreationTime] [datetime] NOT NULL
)
