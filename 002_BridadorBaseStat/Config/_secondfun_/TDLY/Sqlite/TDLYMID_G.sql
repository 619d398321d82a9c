drop table if exists TDLYMID_G;
create table TDLYMID_G as select * from TDLY_GQ2 where 0
